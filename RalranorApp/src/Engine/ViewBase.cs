using System.Globalization;
using System.Linq.Expressions;
using RALRANOR_3RW.Helpers;
using RALRANOR_3RW.ViewAbstraction;

namespace Ralranor.Engine
{
    /// <summary>
    /// The plumbing of a view on elements: each member the presenter reads or writes is an element
    /// with the id "View.Member", made once and added to the engine's element set. The presenter
    /// behind the view changes on a reset; the handlers find the current one when they run.
    /// </summary>
    public abstract class ViewBase
    {
        private readonly RalranorEngine engine;
        private readonly string viewName;
        private readonly Dictionary<string, InputElementBase> elements = new Dictionary<string, InputElementBase>();

        protected ViewBase(RalranorEngine engine, string viewName)
        {
            this.engine = engine;
            this.viewName = viewName;
            engine.Register(this);
        }

        internal IEnumerable<InputElementBase> Elements => elements.Values;

        /// <summary>
        /// A field of the given kind; its label is the text of labelKey in the active language.
        /// </summary>
        protected InputElementBase Field(string member, string kind, string labelKey = null, Action changed = null)
        {
            return Add(new InputElementBase(Id(member), kind, false) { Changed = changed }, labelKey);
        }

        protected InputElementBase Output(string member, string labelKey = null, string kind = "text")
        {
            return Add(new InputElementBase(Id(member), kind, true), labelKey);
        }

        protected NumericInputElement Number(string member, string labelKey, Action changed = null)
        {
            return Add(new NumericInputElement(Id(member)) { Changed = changed }, labelKey);
        }

        protected ActionElement Button(string member, Action clicked)
        {
            return Add(new ActionElement(Id(member)) { Changed = clicked }, null);
        }

        /// <summary>
        /// Series are given as (name, legend text key).
        /// </summary>
        protected ChartElement Chart(string member, params (string Name, string LabelKey)[] series)
        {
            return Add(new ChartElement(Id(member), series.Select(s => (s.Name, LocalizationHelper.GetString(s.LabelKey))).ToArray()), null);
        }

        protected ListElement List(string member, string labelKey = null)
        {
            return Add(new ListElement(Id(member)), labelKey);
        }

        /// <summary>
        /// Stores what the presenter gives a text box on the element the selector names: the sign,
        /// the decimal digits (or their calculator) and the change action an update runs. Without
        /// an action (the data forms give none) the field keeps the handler its view gave it.
        /// </summary>
        protected void StoreTextBoxProperties(LambdaExpression selector, bool sign, int scale, Action action, DecimalScaleNumberCalculator calculatorFunction = null)
        {
            var element = (NumericInputElement)elements[((MemberExpression)selector.Body).Member.Name];
            element.Sign = sign;
            element.AllowedDecimalDigits = scale;
            element.CalculateAllowedDecimalDigits = calculatorFunction;
            element.Changed = action ?? element.Changed;
        }

        protected static bool IsChecked(InputElementBase element)
        {
            return bool.TryParse(element.Value, out var isChecked) && isChecked;
        }

        protected static string CheckValue(bool isChecked)
        {
            return isChecked ? "true" : "false";
        }

        /// <summary>
        /// A choice of numbers in a unit: the option keys are the numbers as the presenter formats them.
        /// </summary>
        protected static void SetOptions(InputElementBase element, string unit, IEnumerable<KeyValuePair<string, string>> values)
        {
            element.Unit = unit;
            element.Options = values.ToArray();
        }

        protected static string Text(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private string Id(string member)
        {
            return viewName + "." + member;
        }

        /// <summary>
        /// Registers an element made by the view itself (its id "View.Member").
        /// </summary>
        protected T Add<T>(T element, string labelKey) where T : InputElementBase
        {
            element.Label = LocalizationHelper.GetString(labelKey);
            elements.Add(element.Id.Substring(viewName.Length + 1), element);
            engine.Register(element);
            return element;
        }
    }
}
