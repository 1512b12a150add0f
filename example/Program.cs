// The front's part of a run: it sets up the front stand-in with a terminal on the middleware, an order
// and the TalrodexPay payment type, loads the plug-in, pays each amount given on the command line
// through the registered processor (the customer pays at the terminal shortly after) and refunds it.
// Usage: Example [--data FOLDER] AMOUNT...
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.LanvaRen;
using Resto.Front.Api.StandIn;

var dataIndex = Array.IndexOf(args, "--data");
var dataFolder = dataIndex >= 0 ? args[dataIndex + 1] : Path.Combine(Path.GetTempPath(), "talrodexpay-" + Guid.NewGuid().ToString("N"));
var amounts = args.Where((_, i) => dataIndex < 0 || (i != dataIndex && i != dataIndex + 1)).Select(a => decimal.Parse(a, CultureInfo.InvariantCulture)).ToList();

var front = new FrontStandIn(dataFolder);
front.SetPluginContext();
const string terminalId = "terminal-1";
front.Middleware.AddTerminal(terminalId, "Counter terminal");
var order = front.AddOrder(1);
var talrodexPay = front.AddPaymentType("TalrodexPay");
Console.WriteLine($"Data folder: {dataFolder}");

var failed = false;
using (new TalrodexPaymentPlugin())
{
    var processor = front.GetPaymentSystem("TalrodexPay");
    foreach (var amount in amounts)
    {
        var transactionId = Guid.NewGuid();
        try
        {
            var customer = Task.Run(() =>
            {
                while (!front.Middleware.ActAtTerminal(terminalId, "paid"))
                    Thread.Sleep(200);
            });
            processor.Pay(amount, order, new PaymentItem(talrodexPay), transactionId, null, null, front, null, front, new PaymentDataContext());
            customer.Wait();
            Console.WriteLine($"{amount.ToString(CultureInfo.InvariantCulture)}: paid on terminal {terminalId}");
            processor.ReturnPayment(amount, order.Id, talrodexPay.Id, transactionId, null, null, null, front, new PaymentDataContext());
            Console.WriteLine($"{amount.ToString(CultureInfo.InvariantCulture)}: refunded");
        }
        catch (PaymentActionFailedException e)
        {
            Console.WriteLine($"{amount.ToString(CultureInfo.InvariantCulture)}: failed: {e.Message}");
            failed = true;
        }
    }
}

return failed ? 1 : 0;
