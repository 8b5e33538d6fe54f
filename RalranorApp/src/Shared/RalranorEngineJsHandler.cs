/*
 * Exposes a RalranorEngine to the page over the JavaScript bridge. For every input element the
 * constructor registers an Update.<Id> function and a PropertyChanged forwarder, plus a
 * CalculateAllowedNumberOfDecimalDigits.<Id> function for numeric elements. It then registers
 * engine-wide functions and actions and publishes the decimal separator. Number parsing here and
 * on the page share the culture from DoubleExtensions.Culture. Property changes reach
 * NativeFuncs['PropertyChanged'] only while IsEnabled is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Globalization;
using System.Threading.Tasks;
using RalranorEngine = Ralranor.Engine.RalranorEngine;
using InputElementBase = Ralranor.Engine.InputElementBase;
using RALRANOR_3RW.Helpers;

namespace Ralranor.App.Shared
{
    internal class RalranorEngineJsHandler : JsHandler
    {
        #region Members

        public RalranorEngine ralranorEngine;
        public IEnumerable<object> Elements;
        private readonly CultureInfo culture;

        public bool IsEnabled { get; set; }

        #endregion Members

        #region C`tor

        public RalranorEngineJsHandler(IJsBridge jsBridge, RalranorEngine engine, bool isEnabled = true) : base(jsBridge)
        {
            IsEnabled = isEnabled;

            culture = DoubleExtensions.Culture;

            ralranorEngine = engine;

            Elements = engine.GetAllInputElements();
            // Element Ids must be unique, since each derived name is added to the bridge's tables
            // and a repeated name throws.
            foreach (var e in Elements)
            {
                RegisterUpdateFunction(e as InputElementBase);
                RegisterDecimalDigitCalculatorFunction(e as Ralranor.Engine.NumericInputElement);
                SubscribePropertyChanged(e as InputElementBase);
            }

            RegisterFunction("GetAllInputElements", GetAllInputElementsAsync);
            RegisterFunction("NewSimulation", NewSimulationAsync);
            RegisterFunction("ReloadSimulationState", ReloadSimulationState);
            RegisterFunction("GetStarterInfo", GetStarterInfoAsync);

            RegisterFunction("AddToOrderList", (s) => engine.AddToOrderList(s));
            RegisterFunction("RemoveFromOrderList", (s) => engine.RemoveFromOrderList(s));
            RegisterFunction("GetReportContent", (s) => ralranorEngine.GetReportContent());
            RegisterAction("ResetAdditionalFunctions", (s) => ralranorEngine.ResetAdditionalFunctions(s));
            RegisterAction("OnMotorSummaryClicked", s => ralranorEngine.OnMotorSummaryClicked());
            RegisterAction("OnLoadSummaryClicked", s => ralranorEngine.OnLoadSummaryClicked());
            RegisterAction("OnApplicationParametersSummaryClicked", s => ralranorEngine.OnApplicationParametersSummaryClicked());
            RegisterAction("OnAdditionalFunctionsSummaryClicked", s => ralranorEngine.OnAdditionalFunctionsSummaryClicked());


            // For a culture using a comma this injects var RalranorEngineDecimalSeparator = ",";,
            // which lets the page format input the way ConvertToDouble parses it.
            jsBridge.InjectJavaScript("var RalranorEngineDecimalSeparator = \"" + culture.NumberFormat.NumberDecimalSeparator + "\";");
        }

        #endregion C`tor

        #region Private

        private void RegisterUpdateFunction(InputElementBase element)
        {
            // Read-only elements get no update function, so page calls for them are logged as
            // unregistered.
            if (!element.ReadOnly)
            {
                if (element.RegisterUpdateAsync)
                {
                    // Async updates run on a dedicated STA thread; if UpdateValue throws,
                    // the task completes with that exception.
                    RegisterFunction("Update." + element.Id, (l) =>
                    {
                        var tcs = new TaskCompletionSource<object>();

                        var taskThread = new Thread(() =>
                        {
                            try
                            {
                                element.UpdateValue(l);
                                tcs.SetResult(element);
                            }
                            catch (Exception ex)
                            {
                                tcs.SetException(ex);
                            }
                        });
                        taskThread.SetApartmentState(ApartmentState.STA);
                        taskThread.Start();

                        // Returning tcs.Task makes the lambda Task<object>, so the async overload
                        // is used and the bridge calls back only after the thread sets a result.
                        return tcs.Task;
                    });
                }
                else
                {
                    RegisterFunction("Update." + element.Id, (l) =>
                    {
                        // Returning the element sends its updated state, serialized, to the page's
                        // callback.
                        element.UpdateValue(l);
                        return element;
                    });
                }
            }
        }

        private void RegisterDecimalDigitCalculatorFunction(Ralranor.Engine.NumericInputElement element)
        {
            // Elements that are not numeric arrive as null from the as-cast and get no digit
            // function.
            if (element == null)
            {
                return;
            }

            var name = $"CalculateAllowedNumberOfDecimalDigits.{element.Id}";
            RegisterFunction(name, (l) =>
            {
                if (element.CalculateAllowedDecimalDigits != null)
                {
                    // Under a comma culture, input 3,25 becomes 3.25 before the element's rule is
                    // applied; unparseable text becomes 0.
                    return element.CalculateAllowedDecimalDigits(ConvertToDouble(l));
                }

                return element.AllowedDecimalDigits;
            });
        }

        private double ConvertToDouble(string value)
        {
            // NumberStyles.Float allows a sign, a decimal point and an exponent but no thousands
            // separators. So 1,000.5 under a period culture fails to parse and yields 0.0.
            if (double.TryParse(value, NumberStyles.Float, culture, out var result))
            {
                return result;
            }
            return 0.0;
        }

        private void SubscribePropertyChanged(INotifyPropertyChanged element)
        {
            element.PropertyChanged += (sender, args) =>
            {
                // IsEnabled is read at event time, so turning it off silences handlers that are
                // already subscribed.
                if (!IsEnabled)
                {
                    return;
                }
                // The whole element and the camelCased property name go to the page, matching the
                // camelCase member names that Settings produces.
                CallJsFunction("NativeFuncs['PropertyChanged']", element, convertToCamelCase(args.PropertyName));
            };
        }

        private Task<object> NewSimulationAsync(string inputText)
        {
            return Task.Run(() =>
            {
                ralranorEngine.NewSimulationRequest();
                // An empty object serializes to {}, which gives the page's callback a value once
                // the work is done.
                return new object();
            });
        }

        private Task<object> ReloadSimulationState(string inputText)
        {
            return Task.Run(() =>
            {
                ralranorEngine.LoadState();
                return new object();
            });
        }

        private Task<object> GetAllInputElementsAsync(string inputText)
        {
            return Task.Run(() =>
            {
                // The cast makes the lambda return object, matching Task<object>.
                return (object)ralranorEngine.GetAllInputElements();
            });
        }

        private Task<object> GetStarterInfoAsync(string starterId)
        {
            return Task.Run(() =>
            {
                return ralranorEngine.GetStarterInfo(starterId);
            });
        }

        /// <summary>
        /// Lowercases only the first character, so IsVisible becomes isVisible. A null or empty
        /// name throws, since Substring needs at least one character.
        /// </summary>
        private string convertToCamelCase(string input)
        {
            return input.Substring(0, 1).ToLowerInvariant() + input.Substring(1, input.Length - 1);
        }

        #endregion Private
    }
}
