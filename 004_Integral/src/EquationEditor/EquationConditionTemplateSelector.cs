/*
 * Chooses the WPF DataTemplate used to show an EquationCondition, based on the CLR type of the
 * condition's property, and falls back to the base selector when nothing matches. The public
 * override checks that the item is an EquationCondition and passes it to a virtual typed overload.
 * That overload maps int, decimal, float, string and DateTime to fixed resource keys. Each key is
 * looked up by climbing the visual tree from the container. A separate method builds a new
 * condition around a property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EquationEditor
{
   public class EquationConditionTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Sealed, so derived selectors can change only the typed overload below. An item that is
        /// not an EquationCondition, or a null result from the overload, falls through to the base
        /// selector.
        /// </summary>
        public sealed override System.Windows.DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = null;
            EquationCondition ec = item as EquationCondition;
            if (ec != null)
            {
                template = SelectTemplate(ec, container); 
            }
            if (template == null)
            {
                template = base.SelectTemplate(item, container);
            }
            return template;
        }

        /// <summary>
        /// 根据属性类型选择显示条件的DataTemplate
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        protected virtual DataTemplate SelectTemplate(EquationCondition condition, DependencyObject container)
        {
            DataTemplate template = null;
            // A missing property, or a type outside the five listed, leaves the template null, and
            // the public override then uses the base result. For example, a bool or double
            // property gets no template here.
            if (condition.Property != null && condition.Property.Type != null)
            {
                if (condition.Property.Type == typeof(int))
                {
                    template = FindDataTemplateFromResources("IntCondition_Template", container);
                }
                else if (condition.Property.Type == typeof(decimal))
                {
                    template = FindDataTemplateFromResources("MoneyCondition_Template", container);
                }
                else if (condition.Property.Type == typeof(float))
                {
                    template = FindDataTemplateFromResources("FloatCondition_Template", container);
                }
                else if (condition.Property.Type == typeof(string))
                {
                    template = FindDataTemplateFromResources("StringCondition_Template", container);
                }
                else if (condition.Property.Type == typeof(DateTime))
                {
                    template = FindDataTemplateFromResources("DateCondition_Template", container);
                }
            }

            return template;
        }

        /// <summary>
        /// 从Window或UserControl中的资源集合中查找具有给定Key值的DataTemplate
        /// </summary>
        /// <param name="dataTemplateKey">具有给定key值的DataTemplate</param>
        /// <param name="container">该控件的引用</param>
        /// <returns>如果查找到返回相应DataTemplate，否则返回null</returns>
        protected DataTemplate FindDataTemplateFromResources(string dataTemplateKey, DependencyObject container)
        {
            FrameworkElement element = null;
            DataTemplate dataTemplate = null;
            // The search starts at the container itself. A node that is not a FrameworkElement is
            // not searched but is still used to climb. The loop stops at the first match, or
            // returns null once GetParent reaches the root.
            while (dataTemplate == null)
            {
                element = container as FrameworkElement;
                if (element != null)
                {
                    dataTemplate = element.TryFindResource(dataTemplateKey) as DataTemplate;
                }
                if (dataTemplate == null)
                {
                    container = VisualTreeHelper.GetParent(container);
                    if (container == null)
                    {
                        break;
                    }
                }
            }
            return dataTemplate;
        }


        /// <summary>
        /// 根据给定属性生成条件
        /// </summary>
        /// <param name="property">要添加条件的属性</param>
        /// <returns></returns>
        public virtual EquationCondition GenerateEquationCondition(Equations.Equation eqn, Equations.Property property)
        {
            // At this point the Equal condition holds one operand, the property.
            Equations.LogicalCondition condition = new Equations.LogicalCondition(Equations.LogicalOperator.Equal);
            condition.Operands.Add(new Equations.PropertyCondition(property));
            return new EquationCondition(eqn, condition);
        }
    }
}
