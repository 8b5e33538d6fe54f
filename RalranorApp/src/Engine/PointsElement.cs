using System.Text.Json;

namespace Ralranor.Engine
{
    /// <summary>
    /// A row of number fields edited one by one, such as the torques of a curve's points: Values
    /// holds their texts in DoubleExtensions.Culture. The page sends all the texts as a JSON array;
    /// each one that differs from the shown one runs the edit action with its index.
    /// </summary>
    public class PointsElement : InputElementBase
    {
        private string[] values = Array.Empty<string>();
        private int allowedDecimalDigits;

        public PointsElement(string id, bool readOnly) : base(id, "points", readOnly)
        {
        }

        /// <summary>
        /// Replaced, never changed in place, so the change is seen.
        /// </summary>
        public string[] Values
        {
            get => values;
            set => Set(ref values, value);
        }

        public int AllowedDecimalDigits
        {
            get => allowedDecimalDigits;
            set => Set(ref allowedDecimalDigits, value);
        }

        /// <summary>
        /// Runs with the index of an edited text, once that text is in Values.
        /// </summary>
        internal Action<int> Edited { get; set; }

        /// <summary>
        /// The edits are taken in order; an edit may give new values for all, so each text is
        /// compared with the values as they are when its turn comes.
        /// </summary>
        public override void UpdateValue(string newValue)
        {
            Engine.Run(() =>
            {
                var entered = JsonSerializer.Deserialize<string[]>(newValue);
                for (var i = 0; i < Math.Min(entered.Length, values.Length); i++)
                {
                    if (entered[i] != values[i])
                    {
                        // The page shows the text it sent, so it is taken in without telling.
                        values = values.Select((v, j) => j == i ? entered[i] : v).ToArray();
                        Edited?.Invoke(i);
                    }
                }
            });
        }
    }
}
