using System.Collections;
using System.ComponentModel;

namespace Ralranor.Engine
{
    /// <summary>
    /// One thing the page shows and may change: a field, a choice, a check box or an output. The
    /// page reads the elements as JSON (GetAllInputElements), sends a new value with
    /// Update.&lt;Id&gt; and hears of changes through PropertyChanged. Kind says how to show it:
    /// "text", "number", "select" (Options are key → text), "check" (Value "true"/"false"),
    /// "action", "chart", "list" or "details" (read-only key → text pairs in Options). Read-only
    /// elements are outputs the page can't update.
    /// </summary>
    public class InputElementBase : INotifyPropertyChanged
    {
        private string label;
        private string value;
        private string unit;
        private KeyValuePair<string, string>[] options = Array.Empty<KeyValuePair<string, string>>();
        private bool enabled = true;
        private bool visible = true;

        /// <summary>
        /// The values of the properties changed in the engine call under way, as they were before
        /// it; the change is told when the call ends and only if the value differs then.
        /// </summary>
        private readonly Dictionary<string, object> originals = new Dictionary<string, object>();

        /// <summary>
        /// A copy of the element as the engine had started (KeepStart), which Reset brings back.
        /// </summary>
        private InputElementBase start;

        public InputElementBase(string id, string kind, bool readOnly)
        {
            Id = id;
            Kind = kind;
            ReadOnly = readOnly;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// "View.Member", e.g. "DataTab.Voltage".
        /// </summary>
        public string Id { get; }

        public string Kind { get; }

        public bool ReadOnly { get; }

        /// <summary>
        /// Always false: an asynchronous update runs on an STA thread, which only classic Mono has.
        /// </summary>
        public bool RegisterUpdateAsync => false;

        public string Label
        {
            get => label;
            set => Set(ref label, value);
        }

        public string Value
        {
            get => value;
            set => Set(ref this.value, value);
        }

        public string Unit
        {
            get => unit;
            set => Set(ref unit, value);
        }

        public KeyValuePair<string, string>[] Options
        {
            get => options;
            set => Set(ref options, value);
        }

        public bool Enabled
        {
            get => enabled;
            set => Set(ref enabled, value);
        }

        public bool Visible
        {
            get => visible;
            set => Set(ref visible, value);
        }

        /// <summary>
        /// The engine the element belongs to; its updates run under the engine's lock.
        /// </summary>
        internal RalranorEngine Engine { get; set; }

        /// <summary>
        /// What an update from the page runs after the value is set: the presenter's handler of the
        /// field, or the change action the presenter gave with SetTextBoxProperties.
        /// </summary>
        internal Action Changed { get; set; }

        /// <summary>
        /// Set when the engine is disposed: its elements tell nothing more.
        /// </summary>
        internal bool Muted { get; set; }

        /// <summary>
        /// Numbers arrive as text in DoubleExtensions.Culture, booleans as "true"/"false". The
        /// page already shows what it sent, so only the presenter's answer to it is told back.
        /// </summary>
        public virtual void UpdateValue(string newValue)
        {
            Engine.Run(() =>
            {
                value = newValue;
                Changed?.Invoke();
            });
        }

        internal void KeepStart()
        {
            start = (InputElementBase)MemberwiseClone();
        }

        /// <summary>
        /// Sets every property back to its value at start, for a presenter built on the element's
        /// view again; the changes are told as any others. The points of a chart are no property:
        /// the engine clears them.
        /// </summary>
        internal void Reset()
        {
            foreach (var property in GetType().GetProperties().Where(p => p.CanWrite))
            {
                property.SetValue(this, property.GetValue(start));
            }
        }

        /// <summary>
        /// Tells the changes of the engine call that ends, each property once and only when its
        /// value differs from the one before the call.
        /// </summary>
        internal void TellChanges()
        {
            foreach (var change in originals.ToList())
            {
                originals.Remove(change.Key);
                if (!Same(change.Key, change.Value))
                {
                    OnPropertyChanged(change.Key);
                }
            }
        }

        /// <summary>
        /// Notes a property that is about to change, with the value it has now (taken only at its
        /// first change in the call). Outside an engine call the change is told at once.
        /// </summary>
        protected void Changing(string property, Func<object> original)
        {
            if (Engine == null || !Engine.IsRunning)
            {
                OnPropertyChanged(property);
                return;
            }
            if (!originals.ContainsKey(property))
            {
                originals.Add(property, original());
                Engine.Enlist(this);
            }
        }

        /// <summary>
        /// Whether the property still has the value noted before the change. Lists compare item by
        /// item.
        /// </summary>
        protected virtual bool Same(string property, object original)
        {
            var current = GetType().GetProperty(property).GetValue(this);
            if (current is IEnumerable items && !(current is string) && original is IEnumerable originalItems)
            {
                return items.Cast<object>().SequenceEqual(originalItems.Cast<object>());
            }
            return Equals(current, original);
        }

        protected void Set<T>(ref T field, T newValue, [System.Runtime.CompilerServices.CallerMemberName] string property = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue))
            {
                return;
            }
            var original = field;
            Changing(property, () => original);
            field = newValue;
        }

        private void OnPropertyChanged(string property)
        {
            if (!Muted)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
