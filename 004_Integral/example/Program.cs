using System;
using System.Windows.Forms;
using Equations;

namespace EquationEditorExample
{
	/// <summary>
	/// A form hosting the EquationEditor over an equation with three properties; the equation's
	/// SQL text is shown in the title as it changes. "--close-after N" closes it after N seconds.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();

			Equation equation = new Equation("Example");
			equation.RootCondition = new LogicalCondition(LogicalOperator.Or);
			equation.PropertyConditions = new PropertyCondition[] {
				new PropertyCondition(new Property("Name", typeof(string))),
				new PropertyCondition(new Property("Amount", typeof(decimal))),
				new PropertyCondition(new Property("Time", typeof(DateTime))) };

			Form form = new Form();
			form.Text = "EquationEditor";
			form.Width = 800;
			form.Height = 400;
			Integral.UI.Windows.EquationEditorControls.EquationEditor editor = new Integral.UI.Windows.EquationEditorControls.EquationEditor();
			editor.Dock = DockStyle.Fill;
			form.Controls.Add(editor);
			editor.Equation = equation;
			editor.EquationChanged += delegate
			{
				form.Text = "EquationEditor: " + Equations.Translators.SQLTranslator.Instance.Translate(editor.Equation);
			};

			if (args.Length == 2 && args[0] == "--close-after")
			{
				Timer timer = new Timer();
				timer.Interval = int.Parse(args[1]) * 1000;
				timer.Tick += delegate { form.Close(); };
				timer.Start();
			}
			Application.Run(form);
		}
	}
}
