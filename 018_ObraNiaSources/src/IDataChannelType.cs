namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a type of data channel, namely transaction-data integration such as point-of-sale (POS) or automated-teller-machine (ATM) channels.
    /// </summary>
    public interface IDataChannelType
    {
        /// <summary>
        /// Gets the <see cref="IDataSource">data source</see> to which this <see cref="IDataChannelType">data channel type</see> belongs.
        /// </summary>
        IDataSource Source { get; }

        /// <summary>
        /// Gets the ID of this <see cref="IDataChannelType">data channel type</see>.  
        /// This ID can be matched onto the <see cref="IDataTransaction.ChannelID"/> of any <see cref="IDataTransaction">data transaction</see> 
        /// to determine what <see cref="IDataChannelType">data channel type</see> the given <see cref="IDataTransaction">data transaction</see> 
        /// belongs to.
        /// </summary>
        int ID { get; }

        /// <summary>
        /// <para>Gets the name of this <see cref="IDataChannelType">data channel type</see>.</para>
        /// 
        /// <para>Names are case-insensitive, but case-preserving, such as "POS".</para>
        ///  
        /// <para>Names are unique within a <see cref="IDataSource">Data source</see>.  
        /// In other words, no two <see cref="IDataChannelType">data channel types</see> 
        /// in the <see cref="IDataChannelTypeCollection">data channel types collection</see> 
        /// of a <see cref="IDataSource">data source</see> will have the same name, 
        /// although two <see cref="IDataChannelType">data channel types</see> 
        /// in the collections of two distinct <see cref="IDataSource">data sources</see> will have the same name.
        /// </para>
        /// 
        /// <para>The suggested best practice is to use <see cref="IDataChannelType">data channel type</see> names 
        /// such as: "POS", "ATM", "FSTorrentTI", etc.  
        /// These names are not required to be sequential or numerical.
        /// </para>
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Indicates whether there shall be only one <see cref="IDataChannel">data channel</see> of this <see cref="IDataChannelType">type</see>, 
        /// or if there will be one <see cref="IDataChannel">data channel</see> for each, 
        /// typically physical, device. Specific <see cref="IDataSource">data sources</see> may support singleton types by providing one proxy data channel to represent all captured data.
        /// </summary>
        bool IsTypeSingleton { get; }

        /// <summary>
        /// Specifies whether the <see cref="IDataChannelType">data channel type</see> is a singleton with respect to the <see cref="IDataChannel">data channel</see> being singleton (e.g. One channel for ALL POS terminals); 
        /// this is different from the <see cref="IDataChannelType.IsTypeSingleton"/> property, which specifies whether the 
        /// <see cref="IDataChannelType">data channel type</see> is a singleton with respect to the device in the physical world becoming a single entity (e.g. Lumping data from an ADT device for POS terminals).
        /// </summary>
        bool IsChannelSingleton { get; }

        /// <summary>
        /// Gets the named singleton corresponding to the type of <see cref="IDataChannel">data channel</see> for this data source. Hashing of the channel ID number.
        /// </summary>
        string SingletonName { get; }

        /// <summary>
        /// Gets the collection of <see cref="IDataField">data fields</see> exposed by this <see cref="IDataChannelType">data channel type</see>. 
        /// For example, point-of-sale (POS) information would contain information such as cashier number, register number, etc.
        /// </summary>
        DataFieldCollection Fields { get; }

        /// <summary>
        /// Gets the collection of standard <see cref="IDataFilter">data filters</see> exposed by this <see cref="IDataChannelType">data channel type</see>. 
        /// For example, POS data would contain filters such as "high total amount transaction," "transaction with a coupon," or "return/refund."
        /// </summary>
        DataFilterCollection Filters { get; }

        /// <summary>
        /// Creates an empty instance of an equation that can be used to search for data from a data source using the current data channel type.
        /// The object (usually an equation) returned can then be set to the required filter and passed to a Search method.
        /// The returned equation provides a static method of creating typed search terms.
        /// </summary>
        /// <returns>An equation instance that provides support for search on the data source</returns>
        Equations.Equation CreateEmptyEquation();

        /// <summary>
        /// Set various search properties on the argument Equation object for the data source.
        /// </summary>
        /// <param name="equation">An empty equation created using the data channel type <see cref="CreateEmptyEquation"/> method.</param>
        void SetEquationProperties(Equations.Equation equation);

    }

}
