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
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Serilog;
using Splat;

namespace Plugin.App.Wpf.ViewModels.Configs
{
	/// <summary>
	/// Cashier-side wait dialog: polls the supplied isPaid check and closes itself once payment is
	/// confirmed or the cashier cancels; disposing it ends the timers.
	/// </summary>
	public partial class WaitPaymentViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger, IDisposable
	{
		private readonly CompositeDisposable _disposables;
		
		private readonly Serilog.ILogger _logger;

		private readonly Func<bool> _isPaid;

		private readonly Action _onCancel;

		private readonly Action _onPaid;

		public WaitPaymentViewModel(Serilog.ILogger logger, 
			IScreen screen,
			Func<bool> isPaid,
			Action onCancel,
			Action onPaid)
		{
			_isPaid = isPaid;
			
			_onCancel = onCancel;
			
			_onPaid = onPaid;
			
			_logger = logger;

			HostScreen = screen;
			
			CancelCommand = ReactiveCommand.CreateFromObservable(Cancel);
			
			PaidCommand = ReactiveCommand.CreateFromObservable(Paid);
			
			_disposables = new CompositeDisposable();

			_disposables.Add(CancelCommand.ThrownExceptions.Subscribe(ex =>
			{
				_logger.Error(ex, ex.Message);
			}));
			
			_disposables.Add(PaidCommand.ThrownExceptions.Subscribe(ex =>
			{
				_logger.Error(ex, ex.Message);
			}));
			
			// Ticks once a second, the first a second after the dialog opens, on the UI scheduler,
			// so Timer shows elapsed waiting time; after 65 ticks it reads 00:01:05.
			_disposables.Add(Observable.Timer(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1), RxApp.MainThreadScheduler)
				.Subscribe(_ =>
				{
					Timer += TimeSpan.FromSeconds(1);
				}));
			
			// First poll after 5 seconds, then every 3 seconds until a check says paid. isPaid runs
			// on the UI scheduler, so a blocking check stalls the dialog for its duration.
			_disposables.Add(Observable.Timer(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(3), RxApp.MainThreadScheduler)
				.Select(_ => _isPaid.Invoke())
				// The polling ends with the first true result, so PaidCommand runs once.
				.TakeUntil(isPaid => isPaid)
				.Subscribe(isPaid =>
				{
					if (isPaid)
					{
						Observable.RunAsync(PaidCommand.Execute(), CancellationToken.None);
					}
				}));
        }

		[Reactive]
		public partial DrawingImage QrCodeSource { get; set; }

		[Reactive]
		public partial GuestQrViewState State { get; set; }

		[Reactive]
		public partial TimeSpan Timer { get; set; }

		/// <summary>
		/// Valid only while HostScreen is an AppRouterScreen with a view attached; the cast throws
		/// otherwise.
		/// </summary>
		public Dispatcher Dispatcher => ((AppRouterScreen) HostScreen).View.Dispatcher;

		public string UrlPathSegment => "GuestQrViewModel";

		public IScreen HostScreen { get; }

		public ReactiveCommand<Unit, Unit> CancelCommand { get; }
		
		public ReactiveCommand<Unit, Unit> PaidCommand { get; }

		/// <summary>
		/// Runs the cancel callback on a pool thread, then closes the dialog through the view's
		/// dispatcher, because the window may only be touched from its own thread.
		/// </summary>
		public IObservable<Unit> Cancel()
		{
			return Observable
				.StartAsync(() => Task.Factory
					.StartNew(() =>
					{
						_onCancel.Invoke();

						// Closed only after _onCancel returns, so the caller's state is set before
						// the modal dialog releases it.
						Dispatcher.Invoke(() => { ((AppRouterScreen) HostScreen).View.Close(); });
					}), RxApp.MainThreadScheduler);
		}
		
		/// <summary>
		/// Same order as Cancel: the paid callback first, then the dialog is closed on the UI
		/// thread.
		/// </summary>
		public IObservable<Unit> Paid()
		{
			return Observable
				.StartAsync(() => Task.Factory
					.StartNew(() =>
					{
						_onPaid.Invoke();
						Dispatcher.Invoke(() => { ((AppRouterScreen) HostScreen).View.Close(); });
					}), RxApp.MainThreadScheduler);
		}

		/// <summary>
		/// Ends the timers and the error logging, once the dialog is closed.
		/// </summary>
		public void Dispose()
		{
			_disposables.Dispose();
		}
    }
}
