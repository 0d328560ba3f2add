/*
 * Holds the button's state and runs a click as a background task. The task disables the button,
 * starts the outer command without awaiting it, shows a countdown of SecondsToWait seconds in
 * place of the text, then restores the text and the enabled stream. Every property change goes
 * through the view's dispatcher because the task runs off the UI thread.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using ReactiveUI;
using ReactiveUI.SourceGenerators;

namespace Plugin.Sdk.Wpf.Controls
{
    public partial class WaitingButtonViewModel : ReactiveObject
    {
        /// <summary>
        /// Used for its Dispatcher, to reach the UI thread from the click task.
        /// </summary>
        private readonly WaitingButton _view;

        public WaitingButtonViewModel(WaitingButton view)
        {
            _view = view;

            // A do-nothing default lets Click and IsEnabled work before any Command is bound.
            Command = ReactiveCommand.Create(() => { });
            ClickCommand = ReactiveCommand.CreateFromObservable(Click);
            IsEnabled = Command.CanExecute;

            var disposable = new CompositeDisposable();

            // Text is mirrored into Content, which the countdown overwrites and Click restores.
            disposable.Add(this.WhenAnyValue(vm => vm.Text).Subscribe(item => Content = item));
            disposable.Add(ClickCommand.ThrownExceptions.Subscribe(_ => { }));
        }

        [Reactive] public partial string Text { get; set; }

        [Reactive] public partial string Content { get; set; }

        [Reactive] public partial int SecondsToWait { get; set; }

        [Reactive] public partial IObservable<bool> IsEnabled { get; set; }

        public ReactiveCommand<Unit, Unit> ClickCommand { get; set; }

        public ReactiveCommand<Unit, Unit> Command { get; set; }

        public IObservable<Unit> Click()
        {
            return Observable.StartAsync(() =>
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // While the click runs, the button is enabled only when ClickCommand is
                        // not executing, which blocks repeat clicks.
                        _view.Dispatcher.Invoke(
                            () => { IsEnabled = ClickCommand.IsExecuting.Select(item => !item); });

                        Command?.Execute().RunAsync(CancellationToken.None);

                        // Example: SecondsToWait 3 shows "3 сек.", "2 сек.", "1 сек.", one second
                        // each.
                        for (var i = SecondsToWait; i > 0; i--)
                        {
                            _view.Dispatcher.Invoke(() => { Content = $"{i} сек."; });
                            Thread.Sleep(TimeSpan.FromSeconds(1));
                        }

                        _view.Dispatcher.Invoke(() => { Content = Text; });
                    }
                    finally
                    {
                        // Runs even if a step throws, handing enablement back to the command's
                        // CanExecute.
                        _view.Dispatcher.Invoke(() => { IsEnabled = Command?.CanExecute; });
                    }
                }), RxApp.MainThreadScheduler);
        }
    }
}
