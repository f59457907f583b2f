using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Equations;

namespace EquationEditor
{
    /// <summary>
    /// Builds an Equation as a list of rows (property, operator, value) that must all hold:
    /// pick a property of the equation and add a row for it. The rows are ANDed under the OR
    /// root the other editors use.
    /// </summary>
    public partial class EquationBuilder : UserControl
    {
        private Equation _equation;
        private readonly ObservableCollection<EquationCondition> _rows = new ObservableCollection<EquationCondition>();
        private bool _rowsChanged;

        public EquationBuilder()
        {
            InitializeComponent();
            _conditions.ItemsSource = _rows;
        }

        /// <summary>
        /// Reading rebuilds the equation's conditions from the rows when they have changed.
        /// </summary>
        public Equation Equation
        {
            get
            {
                // A null equation is returned as is. Adding or removing rows sets _rowsChanged,
                // and a row edited in place reports IsChanged; either one triggers a rebuild.
                if (_equation != null && (_rowsChanged || HasChangedRow()))
                {
                    LogicalCondition root = new LogicalCondition(LogicalOperator.Or);
                    // All rows go under one AND node, which is the only operand of a new OR root.
                    LogicalCondition and = new LogicalCondition(LogicalOperator.And);
                    foreach (EquationCondition row in _rows)
                    {
                        ICondition condition = row.ToCondition();
                        condition.Parent = and;
                        and.Operands.Add(condition);
                    }
                    // With no rows, the root stays an OR with no operands.
                    if (and.Operands.Count > 0)
                    {
                        and.Parent = root;
                        root.Operands.Add(and);
                    }
                    _equation.RootCondition = root;
                    // The rows are recreated from the tree just written, so they wrap its nodes
                    // rather than the old ones.
                    _rows.Clear();
                    AddRows(_equation, root);
                    _rowsChanged = false;
                }
                return _equation;
            }
            set
            {
                _equation = value;
                _rows.Clear();
                // Setting drops any unsaved rows; the rows then come only from the given equation.
                _rowsChanged = false;
                _properties.ItemsSource = value == null ? null : value.Properties;
                if (value != null && value.RootCondition != null)
                    AddRows(value, value.RootCondition);
            }
        }

        private bool HasChangedRow()
        {
            foreach (EquationCondition row in _rows)
                if (row.IsChanged)
                    return true;
            return false;
        }

        /// <summary>
        /// Every logical node comparing a property with a value becomes a row.
        /// </summary>
        private void AddRows(Equation eqn, ICondition condition)
        {
            LogicalCondition logical = condition as LogicalCondition;
            if (logical == null)
                return;
            // A row is a logical node with exactly two operands: a property first, then a leaf
            // that is not a property. Any other logical node is searched through its operands, and
            // non-logical nodes are skipped.
            if (condition.Operands.Count == 2 && condition.Operands[0] is PropertyCondition
                && condition.Operands[1] is LeafCondition && !(condition.Operands[1] is PropertyCondition))
            {
                _rows.Add(new EquationCondition(eqn, logical));
                return;
            }
            foreach (ICondition operand in condition.Operands)
                AddRows(eqn, operand);
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            Property property = _properties.SelectedItem as Property;
            if (_equation == null || property == null)
                return;
            // The selector from the resources makes the row type that suits the chosen property.
            EquationConditionTemplateSelector selector = (EquationConditionTemplateSelector)Resources["ConditionTemplateSelector"];
            _rows.Add(selector.GenerateEquationCondition(_equation, property));
            _rowsChanged = true;
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            EquationCondition row = ((FrameworkElement)sender).DataContext as EquationCondition;
            // A change is recorded only when the row was actually in the list.
            if (row != null && _rows.Remove(row))
                _rowsChanged = true;
        }
    }
}
