/*
 * Builds an order address for a soft starter from its MLFB and the active UI language and passes
 * it to the order service; an empty or null MLFB is rejected with ArgumentException.
 */
using System;
using System.Linq;
using RALRANOR_3RW.Core;
using RALRANOR_3RW.Model.Application;
using RALRANOR_3RW.Presenter.Interface;

namespace RALRANOR_3RW.Presenter.Commands
{
    public class OrderSoftStarterCommand : ICommand<OrderSoftStarterCommandData>
    {
        private readonly IApplicationSettings applicationSettings;
        private readonly IOrderSoftStarterService orderService;
        
        private readonly string[] supportedLanguages = { "de", "en", "fr", "es", "it", "zh" };
        
        public OrderSoftStarterCommand(IApplicationSettings settings, IOrderSoftStarterService service)
        {
            applicationSettings = settings;
            orderService = service;
        }

        public void Execute(OrderSoftStarterCommandData commandData)
        {
            if(string.IsNullOrEmpty(commandData.MLFB))
            {
                throw new ArgumentException("Please provide a valid mlfb");
            }
            // Picks the supported code contained in the active UI language key, e.g. "fr-FR" gives
            // "fr"; a key containing none of them falls back to "en".
            var language = supportedLanguages.Where(s => applicationSettings.ActiveUILanguage.Key.Contains(s)).DefaultIfEmpty("en").Single();
            // OrderUrl is used as a composite format string: {0} receives the MLFB and {1} the
            // language code.
            var url =string.Format(applicationSettings.OrderUrl, commandData.MLFB, language);
            orderService.Order(url);
        }
    }

    public class OrderSoftStarterCommandData
    {
        public string MLFB { get; private set; }
        
        public OrderSoftStarterCommandData(string mlfb)
        {
            MLFB = mlfb;
        }
    }

}
