// Strongly typed access to Language.resx.
using System.Globalization;
using System.Resources;

namespace Resto.Front.Api.LanvaRen.Resources
{
    internal static class Language
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager("Resto.Front.Api.LanvaRen.Resources.Language", typeof(Language).Assembly);

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Order {0}
        /// </summary>
        internal static string PaymentDescription => ResourceManager.GetString("PaymentDescription", Culture);

        /// <summary>
        /// Refund of order {0}, sum {1}
        /// </summary>
        internal static string ReturnDescription => ResourceManager.GetString("ReturnDescription", Culture);

        /// <summary>
        /// Select a payment terminal
        /// </summary>
        internal static string SelectTerminal => ResourceManager.GetString("SelectTerminal", Culture);
    }
}
