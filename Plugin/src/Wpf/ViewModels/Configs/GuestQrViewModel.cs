/*
 * Drives the guest-facing QR window. GenerateQrCodeCommand renders the given string as a QR image
 * and sets the Wait state; SetPaidStateCommand or SetCancelStateCommand then shows the outcome,
 * pauses and closes the window. The work runs in tasks, while every property change and the close
 * go through the host view's Dispatcher. Exceptions from the three commands are logged through
 * subscriptions held in _disposables.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Threading;
using Plugin.Sdk.Wpf.ViewModels;
using Plugin.App.Enums;
using QRCoder;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Serilog;
using Splat;

namespace Plugin.App.Wpf.ViewModels.Configs
{
	public partial class GuestQrViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger
	{
		private readonly CompositeDisposable _disposables;
		
		private readonly Serilog.ILogger _logger;

		private readonly string _qrCodeString;

		public GuestQrViewModel(Serilog.ILogger logger, 
			IScreen screen,
			string qrCodeString)
		{
			_qrCodeString = qrCodeString;
			
			_logger = logger;

			HostScreen = screen;

			GenerateQrCodeCommand = ReactiveCommand.CreateFromObservable(GenerateQrCode);
			
			SetPaidStateCommand = ReactiveCommand.CreateFromObservable(SetPaidState);
			
			SetCancelStateCommand = ReactiveCommand.CreateFromObservable(SetCancelState);
			
			_disposables = new CompositeDisposable();

			_disposables.Add(GenerateQrCodeCommand.ThrownExceptions.Subscribe(ex =>
			{
				_logger.Error(ex, ex.Message);
			}));
			
			_disposables.Add(SetPaidStateCommand.ThrownExceptions.Subscribe(ex =>
			{
				_logger.Error(ex, ex.Message);
			}));
			
			_disposables.Add(SetCancelStateCommand.ThrownExceptions.Subscribe(ex =>
			{
				_logger.Error(ex, ex.Message);
			}));
		}

		[Reactive]
		public partial DrawingImage QrCodeSource { get; set; }

		[Reactive]
		public partial GuestQrViewState State { get; set; }

		/// <summary>
		/// Works only when HostScreen is an AppRouterScreen; any other IScreen makes the cast
		/// throw.
		/// </summary>
		public Dispatcher Dispatcher => ((AppRouterScreen) HostScreen).View.Dispatcher;

		public string UrlPathSegment => "GuestQrViewModel";

		public IScreen HostScreen { get; }


		public ReactiveCommand<Unit, Unit> GenerateQrCodeCommand { get; }
		
		public ReactiveCommand<Unit, Unit> SetPaidStateCommand { get; }
		
		public ReactiveCommand<Unit, Unit> SetCancelStateCommand { get; }

		public IObservable<Unit> GenerateQrCode()
		{
			return Observable
				.StartAsync(() => Task.Factory
					.StartNew(() =>
					{
						var qrGenerator = new QRCodeGenerator();
						// ECC level L adds the least redundancy, which keeps the code as small as
						// possible for a long string.
						var qrCodeData = qrGenerator.CreateQrCode(_qrCodeString, QRCodeGenerator.ECCLevel.L);
						var qrCode = new XamlQRCode(qrCodeData);
						
						// The state and image are set on the UI thread because the view binds to
						// them.
						Dispatcher.Invoke(() =>
						{
							State = GuestQrViewState.Wait;
							
							// Draws 10 pixels per module in opaque black on a fully transparent
							// background, with no quiet zone.
							QrCodeSource = qrCode.GetGraphic(10, "#FF000000", "#00FFFFFF", false);
						});
					}), RxApp.MainThreadScheduler);
		}
		
		public IObservable<Unit> SetPaidState()
		{
			return Observable
				.StartAsync(() => Task.Factory
					.StartNew(() =>
					{
						// The paid result stays on screen for 5 seconds before the window closes,
						// while a cancellation stays for 3.
						SetStateAndClose(GuestQrViewState.Paid, TimeSpan.FromSeconds(5));
					}), RxApp.MainThreadScheduler);
		}
		
		public IObservable<Unit> SetCancelState()
		{
			return Observable
				.StartAsync(() => Task.Factory
					.StartNew(() =>
					{
						SetStateAndClose(GuestQrViewState.Cancel, TimeSpan.FromSeconds(3));
					}), RxApp.MainThreadScheduler);
		}

		/// <summary>
		/// Sleeps on the task's thread rather than inside Dispatcher.Invoke, so the window keeps
		/// rendering the new state during the pause.
		/// </summary>
		private void SetStateAndClose(GuestQrViewState state, TimeSpan sleepBeforeClose)
		{
			Dispatcher.Invoke(() =>
			{
				State = state;
			});

			Thread.Sleep(sleepBeforeClose);
		
			Dispatcher.Invoke(() =>
			{
				((AppRouterScreen) HostScreen).View.Close();
			});
		}
    }
}
