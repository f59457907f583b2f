using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Equations;
using Equations.Translators;
using Integral.UI.Windows.EquationEditorControls;
using Xunit;
using Editor = Integral.UI.Windows.EquationEditorControls.EquationEditor;

namespace Client.Tests.Equations
{
	/// <summary>
	/// The WinForms EquationEditor driven as a user would: Add Filter, choosing from the buttons'
	/// menus, typing values, Cancel. Needs a display (xvfb-run).
	/// </summary>
	public class EquationEditorTests
	{
		/// <summary>
		/// The root is an OR, the shape the editor requires. Add Filter starts a row on the first
		/// property, Name, and the left button offers these two properties.
		/// </summary>
		static Equation NewEquation()
		{
			Equation equation = new Equation("Sales");
			equation.RootCondition = new LogicalCondition(LogicalOperator.Or);
			equation.PropertyConditions = new PropertyCondition[] {
				new PropertyCondition(new Property("Name", typeof(string))),
				new PropertyCondition(new Property("Amount", typeof(decimal))) };
			return equation;
		}

		/// <summary>
		/// Walks depth first, parent before children, so indexes follow the order of the Controls
		/// collections. Row relies on this for strip order.
		/// </summary>
		static List<T> Find<T>(Control root) where T : Control
		{
			List<T> found = new List<T>();
			foreach (Control c in root.Controls)
			{
				if (c is T)
					found.Add((T)c);
				found.AddRange(Find<T>(c));
			}
			return found;
		}

		static EquationEditorButton Button(Control root, string namePrefix, int index = 0)
		{
			return Find<EquationEditorButton>(root).Where(b => b.Name.StartsWith(namePrefix)).ElementAt(index);
		}

		/// <summary>
		/// Reaches the non-public handler by reflection, so no message loop or real input is
		/// needed. A misspelt name makes GetMethod return null and the call throw.
		/// </summary>
		static void Invoke(Control c, string method)
		{
			c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(EventArgs) }, null)
				.Invoke(c, new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// The text is set first because the menu-closed handler reads MenuFromText as the user's
		/// pick.
		/// </summary>
		static void Choose(EquationEditorButton button, string item)
		{
			button.MenuFromText = item;
			Invoke(button, "OnDropdownMenuClosed");
		}

		static void Type(EquationEditorFourButtonConditionStrip row, string value)
		{
			// The value goes into the text of the right predicate button's click control.
			Button(row, "Right Predicate").ClickControl.Text = value;
		}

		static EquationEditorFourButtonConditionStrip Row(Editor editor, int index)
		{
			return Find<EquationEditorFourButtonConditionStrip>(editor)[index];
		}

		[Fact]
		public void Editor_BuildsTheEquationAsStripsAreAdded()
		{
			using (Editor editor = new Editor())
			{
				editor.Equation = NewEquation();
				List<Editor.EquationChangedEventArgs.EquationChangeAction> changes = new List<Editor.EquationChangedEventArgs.EquationChangeAction>();
				editor.EquationChanged += (s, e) => changes.Add(e.Action);

				// Add Filter: a row for the first property, = by default.
				Invoke(Button(editor, "AddFilterButton"), "OnClick");
				Type(Row(editor, 0), "Bob");
				Assert.Equal("([Name] = 'Bob')", SQLTranslator.Instance.Translate(editor.Equation));

				// Another property and operator on that row.
				Choose(Button(Row(editor, 0), "eqStripLeftButton"), "Amount");
				Choose(Button(Row(editor, 0), "Operator"), ">=");
				Type(Row(editor, 0), "10");

				// Add Filter (AND): a second row in the same group.
				Invoke(Button(editor, "AddFilterButton"), "OnClick");
				Type(Row(editor, 1), "Bob");

				// Add Filter (OR): a new group.
				Choose(Button(editor, "AddFilterBuddyButton"), "Also include other items filter (OR)");
				Type(Row(editor, 2), "Ann");

				Equation equation = editor.Equation;
				string sql = "((([Amount] >= '10') AND ([Name] = 'Bob')) OR ([Name] = 'Ann'))";
				Assert.Equal(sql, SQLTranslator.Instance.Translate(equation));
				Assert.Equal("(([Amount] >= 10 AND [Name] = Bob) OR [Name] = Ann)", equation.ToString());
				// Writing to XML and reading it back must leave the SQL text unchanged.
				Assert.Equal(sql, SQLTranslator.Instance.Translate(XMLTranslator.Instance.Translate(XMLTranslator.Instance.Translate(equation))));
				Assert.Contains(Editor.EquationChangedEventArgs.EquationChangeAction.NodeAdded, changes);
			}
		}

		[Fact]
		public void Editor_CancelRemovesTheRowFromTheEquation()
		{
			using (Editor editor = new Editor())
			{
				editor.Equation = NewEquation();
				Invoke(Button(editor, "AddFilterButton"), "OnClick");
				Invoke(Button(editor, "AddFilterButton"), "OnClick");
				Type(Row(editor, 0), "Bob");
				Type(Row(editor, 1), "Ann");

				// The cancel image comes from the embedded EquationEditor.EquationEditorResources.
				Assert.NotNull(Button(Row(editor, 0), "Cancel").NormalImage);
				Invoke(Button(Row(editor, 0), "Cancel"), "OnClick");

				Assert.Equal("([Name] = 'Ann')", SQLTranslator.Instance.Translate(editor.Equation));
				Assert.Single(Find<EquationEditorFourButtonConditionStrip>(editor));
			}
		}

		[Fact]
		public void Editor_ShowsAGivenEquationAndKeepsIt()
		{
			Equation equation = SQLTranslator.Instance.Translate("[Name] = 'Bob' AND [Amount] >= 10 OR [Name] = 'Ann'");
			// The editor wants an OR of AND groups; this one has them.
			Assert.Same(LogicalOperator.Or, equation.RootCondition.Operator);
			// The parsed second OR operand is a bare comparison. Wrapping it in a one-item AND
			// gives every OR operand the AND-group shape the editor reads, hence three strips.
			Equation shown = NewEquation();
			shown.RootCondition = equation.RootCondition;
			LogicalCondition single = new LogicalCondition(LogicalOperator.And);
			single.Operands.Add(shown.RootCondition.Operands[1]);
			shown.RootCondition.Operands[1] = single;

			using (Editor editor = new Editor())
			{
				editor.Equation = shown;

				Assert.Equal(3, Find<EquationEditorFourButtonConditionStrip>(editor).Count);
				Assert.Equal("((([Name] = 'Bob') AND ([Amount] >= '10')) OR ([Name] = 'Ann'))", SQLTranslator.Instance.Translate(editor.Equation));
				// The rows picked the equation's own properties by the names in the SQL text.
				PropertyCondition amount = (PropertyCondition)editor.Equation.RootCondition.Operands[0].Operands[1].Operands[0];
				Assert.Equal(typeof(decimal), amount.Property.Type);
			}
		}

		[Fact]
		public void Editor_RefusesARootThatIsNotOr()
		{
			// An AND at the root is refused with NotSupportedException, not shown.
			Equation equation = SQLTranslator.Instance.Translate("[Name] = 'Bob' AND [Name] = 'Ann'");
			using (Editor editor = new Editor())
				Assert.Throws<NotSupportedException>(() => editor.Equation = equation);
		}
	}
}
