namespace Syraro.Tasks
{
    /// <summary>
    /// Provides a way to configure an applicaiton task for the units context menu, but using the name and image of this applicaiton task.
    /// </summary>
    internal class ContextTask : ApplicationTaskBase
    {
        public object Tag { get; set; }

        public ContextTask(string name, string image)
        {
            Name = name;
            Image = App.CreateImageSource(image);
            Tag = null;
        }

        /// <summary>
        /// Executing does nothing. This task only supplies a name, an image and a Tag.
        /// </summary>
        protected override void OnExecute(IntegralApplication application)
        {
        }
    }
}
