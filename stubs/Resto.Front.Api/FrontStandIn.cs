// Stand-in for the restaurant front program that loads the plug-in: a plain in-memory front that keeps
// orders, payment types, the registered payment systems and external operations, writes the log to a
// file in its data folder, answers the chooser popup with a choice set beforehand and raises culture changes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.UI;

namespace Resto.Front.Api.StandIn
{
    public sealed class FrontStandIn : IOperationService, INotificationService, IIntegrationService, ILog, IViewManager
    {
        private readonly object _lock = new object();
        private readonly string _dataFolder;
        private readonly Dictionary<Guid, IOrder> _orders = new Dictionary<Guid, IOrder>();
        private readonly List<IPaymentType> _paymentTypes = new List<IPaymentType>();
        private readonly Dictionary<string, IPaymentProcessor> _paymentSystems = new Dictionary<string, IPaymentProcessor>();
        private readonly Dictionary<string, Func<string, string>> _externalOperations = new Dictionary<string, Func<string, string>>();
        private readonly Subject<(CultureInfo oldCulture, CultureInfo newCulture)> _cultureChanged = new Subject<(CultureInfo oldCulture, CultureInfo newCulture)>();

        public FrontStandIn(string dataFolder)
        {
            _dataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(_dataFolder);
            Middleware = new TransportMiddleware(this);
        }

        /// <summary>
        /// The transport payment middleware that this front's cloud client reaches.
        /// </summary>
        public TransportMiddleware Middleware { get; }

        /// <summary>
        /// The index the cashier picks in the next chooser popups; -1 closes them.
        /// </summary>
        public int ChooserAnswer { get; set; } = -1;

        public CultureInfo Culture { get; private set; } = CultureInfo.InvariantCulture;

        public CultureInfo UICulture { get; private set; } = CultureInfo.InvariantCulture;

        private string LogFile => Path.Combine(_dataFolder, "front.log");

        /// <summary>
        /// Hands the front's services to plug-ins, as the front does before it creates one.
        /// </summary>
        public void SetPluginContext()
        {
            PluginContext.Log = this;
            PluginContext.Operations = this;
            PluginContext.Notifications = this;
            PluginContext.Integration = this;
        }

        public IOrder AddOrder(int number)
        {
            var order = new Order(Guid.NewGuid(), number);
            lock (_lock)
                _orders.Add(order.Id, order);
            return order;
        }

        public IPaymentType AddPaymentType(string name)
        {
            var paymentType = new PaymentType(Guid.NewGuid(), name);
            lock (_lock)
                _paymentTypes.Add(paymentType);
            return paymentType;
        }

        /// <summary>
        /// The payment system registered under the key, or null.
        /// </summary>
        public IPaymentProcessor GetPaymentSystem(string key)
        {
            lock (_lock)
                return _paymentSystems.TryGetValue(key, out var processor) ? processor : null;
        }

        /// <summary>
        /// Passes a request that came in from outside to the external operation registered for it, and
        /// returns its answer as JSON (a string answer as it is); null when no such operation is registered.
        /// </summary>
        public string InvokeExternalOperation(string serviceName, string operationName, string payload)
        {
            Func<string, string> operation;
            lock (_lock)
                _externalOperations.TryGetValue(serviceName + "/" + operationName, out operation);
            return operation?.Invoke(payload);
        }

        public bool HasExternalOperation(string serviceName, string operationName)
        {
            lock (_lock)
                return _externalOperations.ContainsKey(serviceName + "/" + operationName);
        }

        /// <summary>
        /// Switches the front to another culture and tells the subscribers.
        /// </summary>
        public void ChangeCulture(CultureInfo culture)
        {
            var oldCulture = Culture;
            Culture = UICulture = culture;
            _cultureChanged.OnNext((oldCulture, culture));
        }

        public IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor, bool supportsReturnWithoutOrder, FiscalPaymentTypeGroup fiscalPaymentTypeGroup)
        {
            var key = paymentProcessor.PaymentSystemKey;
            lock (_lock)
            {
                if (_paymentSystems.ContainsKey(key))
                    throw new InvalidOperationException($"Payment system '{key}' is already registered.");
                _paymentSystems.Add(key, paymentProcessor);
            }

            return Disposable.Create(() =>
            {
                lock (_lock)
                    _paymentSystems.Remove(key);
            });
        }

        public IOrder TryGetOrderById(Guid orderId)
        {
            lock (_lock)
                return _orders.TryGetValue(orderId, out var order) ? order : null;
        }

        public IEnumerable<IPaymentType> GetPaymentTypes()
        {
            lock (_lock)
                return _paymentTypes.ToList();
        }

        public IHostTerminalSettings GetHostTerminalSettings() => new HostTerminalSettings(Culture, UICulture);

        public IDisposable RegisterExternalOperation<TRequest, TResponse>(string serviceName, string operationName,
            Func<(TRequest request, string externalPluginProcessHash, int timeoutMilliseconds, Guid operationId), TResponse> handler)
        {
            var key = serviceName + "/" + operationName;
            Func<string, string> operation = payload =>
            {
                var request = typeof(TRequest) == typeof(string) ? (TRequest)(object)payload : JsonConvert.DeserializeObject<TRequest>(payload);
                // The handler always gets the hash "FrontStandIn", a timeout of 30000 ms and a new
                // operation id, whoever calls, where the front passes the values of the actual
                // external call.
                var response = handler((request, nameof(FrontStandIn), 30000, Guid.NewGuid()));
                return response is string text ? text : JsonConvert.SerializeObject(response);
            };
            lock (_lock)
                _externalOperations[key] = operation;

            return Disposable.Create(() =>
            {
                lock (_lock)
                {
                    // Disposing removes the entry only while it is still this registration, so
                    // disposing a replaced one leaves the newer operation in place.
                    if (_externalOperations.TryGetValue(key, out var current) && current == operation)
                        _externalOperations.Remove(key);
                }
            });
        }

        public IObservable<(CultureInfo oldCulture, CultureInfo newCulture)> CurrentCultureChanged => _cultureChanged;

        public string GetDataStorageDirectoryPath() => _dataFolder;

        public void Info(string message) => Write("INFO", message);

        public void Warn(string message) => Write("WARN", message);

        public void Error(string message) => Write("ERROR", message);

        public int ShowChooserPopup(string title, IReadOnlyList<string> items)
        {
            Write("INFO", $"Chooser '{title}': {string.Join(", ", items)} -> {ChooserAnswer}");
            // No popup is shown: the answer set beforehand in ChooserAnswer is returned, and an
            // index at or past the item count gives -1, as if the popup were closed.
            return ChooserAnswer < items.Count ? ChooserAnswer : -1;
        }

        private void Write(string level, string message)
        {
            lock (_lock)
                File.AppendAllText(LogFile, $"{DateTime.Now:HH:mm:ss.fff} {level} {message}{Environment.NewLine}");
        }

        private sealed class HostTerminalSettings : IHostTerminalSettings
        {
            public HostTerminalSettings(CultureInfo culture, CultureInfo uiCulture)
            {
                Culture = culture;
                UICulture = uiCulture;
            }

            public CultureInfo Culture { get; }
            public CultureInfo UICulture { get; }
        }
    }

    public sealed class Order : IOrder
    {
        public Order(Guid id, int number)
        {
            Id = id;
            Number = number;
        }

        public Guid Id { get; }
        public int Number { get; }
    }

    public sealed class PaymentType : IPaymentType
    {
        public PaymentType(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; }
        public string Name { get; }
    }

    public sealed class PaymentItem : IPaymentItem
    {
        public PaymentItem(IPaymentType type, bool isExternal = true, bool isProcessedExternally = false)
        {
            Type = type;
            IsExternal = isExternal;
            IsProcessedExternally = isProcessedExternally;
        }

        public IPaymentType Type { get; }
        public bool IsExternal { get; }
        public bool IsProcessedExternally { get; }
    }

    public sealed class PaymentDataContext : IPaymentDataContext
    {
        private readonly string _customData;

        public PaymentDataContext(string customData = null)
        {
            _customData = customData;
        }

        public string GetCustomData() => _customData;
    }
}
