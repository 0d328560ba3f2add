// A plain stand-in of the POS host, which no registry serves: it does the host's part for the
// plug-in and no more. It hands the plug-in the configs folder and the plugins menu, creates
// Plugin.App.MethodPlugin, and runs its buttons, a payment and a refund from the console. There is
// no real sign-in: any PIN that isn't empty gives a user.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using Plugin.App;
using Resto.Front.Api;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.UI;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Host.exe [configs folder]; the folder is "configs" under the current one by default.
        /// </summary>
        public static void Main(string[] args)
        {
            var configsDirectory = Path.GetFullPath(args.Length > 0 ? args[0] : "configs");
            Directory.CreateDirectory(configsDirectory);

            var operations = new OperationService();
            var viewManager = new ViewManager();
            HostContext.Operations = operations;
            HostContext.Integration = new IntegrationService(configsDirectory);

            PaymentDataContext lastPayment = null;
            var lastSum = 0m;

            using (new MethodPlugin())
            {
                while (true)
                {
                    for (var i = 0; i < operations.Buttons.Count; i++)
                    {
                        Console.WriteLine($"{i + 1}. {operations.Buttons[i].caption}");
                    }

                    Console.Write("Номер кнопки, pay СУММА, refund или exit: ");
                    var words = (Console.ReadLine() ?? "exit").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    if (words.Length == 0)
                    {
                        continue;
                    }

                    if (words[0] == "exit")
                    {
                        break;
                    }

                    // The payment type that the plug-in registered last.
                    var paymentSystem = operations.PaymentSystems.LastOrDefault();

                    try
                    {
                        if (int.TryParse(words[0], out var number) && number >= 1 && number <= operations.Buttons.Count)
                        {
                            operations.Buttons[number - 1].callback((viewManager, null));
                        }
                        else if (words[0] == "pay" && words.Length == 2 && paymentSystem != null
                                 && decimal.TryParse(words[1], NumberStyles.Number, CultureInfo.InvariantCulture, out var sum))
                        {
                            var context = new PaymentDataContext();
                            paymentSystem.Pay(sum, null, null, Guid.NewGuid(), null, null, operations, null, viewManager, context);
                            (lastPayment, lastSum) = (context, sum);
                            Console.WriteLine($"Оплата сохранена: {context.GetCustomData()}");
                        }
                        else if (words[0] == "refund" && lastPayment != null && paymentSystem != null)
                        {
                            paymentSystem.ReturnPayment(lastSum, null, Guid.Empty, Guid.NewGuid(), null, null, null, viewManager, lastPayment);
                            Console.WriteLine("Возврат выполнен.");
                        }
                        else
                        {
                            Console.WriteLine("Нет такой команды, типа оплаты или оплаты для возврата.");
                        }
                    }
                    catch (PaymentActionFailedException e)
                    {
                        Console.WriteLine($"Ошибка: {e.Message}");
                    }
                }
            }

            Console.WriteLine($"Плагин остановлен: кнопок {operations.Buttons.Count}, типов оплаты {operations.PaymentSystems.Count}.");
        }
    }

    /// <summary>
    /// The plugins menu and the payment types; disposing what adds one removes it.
    /// </summary>
    public sealed class OperationService : IOperationService
    {
        public List<(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback)> Buttons { get; } =
            new List<(string, Action<(IViewManager vm, IReceiptPrinter printer)>)>();

        public List<IPaymentProcessor> PaymentSystems { get; } = new List<IPaymentProcessor>();

        public IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback)
        {
            var button = (caption, callback);
            Buttons.Add(button);
            return Disposable.Create(() => Buttons.Remove(button));
        }

        public IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor)
        {
            PaymentSystems.Add(paymentProcessor);
            return Disposable.Create(() => PaymentSystems.Remove(paymentProcessor));
        }
    }

    public sealed class IntegrationService : IPluginIntegrationService
    {
        private readonly string _configsDirectory;

        public IntegrationService(string configsDirectory)
        {
            _configsDirectory = configsDirectory;
        }

        public string GetConfigsDirectoryPath() => _configsDirectory;
    }

    /// <summary>
    /// The PIN popup and the keyboard on the console; an empty answer cancels.
    /// </summary>
    public sealed class ViewManager : IViewManager
    {
        public IUser ShowCheckPermissionPopup(string permissionCode, bool ignoreCurrentUser)
        {
            Console.Write($"PIN ({permissionCode}): ");
            return string.IsNullOrEmpty(Console.ReadLine()) ? null : new User();
        }

        public string ShowKeyboard(string caption, string initialText, bool isMultiline, int maxTextLength, bool capitalize, bool isPassword)
        {
            Console.Write($"{caption}: ");
            var text = Console.ReadLine();
            return string.IsNullOrEmpty(text) ? null : text;
        }
    }

    public sealed class User : IUser
    {
    }

    /// <summary>
    /// Keeps the string that the payment stores in the order.
    /// </summary>
    public sealed class PaymentDataContext : IPaymentDataContext
    {
        private string _data;

        public void SetCustomData(string data) => _data = data;

        public string GetCustomData() => _data;
    }
}
