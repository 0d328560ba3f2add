/*
 * Wraps a button in a user control that runs a bound command on click and then counts down a set
 * number of seconds before the button is usable again. The Text, SecondsToWait and Command
 * dependency properties copy their new values into the view model made in the constructor. The
 * activation block binds that view model's content, click command and enabled stream onto the
 * inner button. Setting Command also rebuilds the click command and resets the enabled stream to
 * the command's CanExecute.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using Splat;
using Plugin.Sdk.Wpf.Services;

namespace Plugin.Sdk.Wpf.Controls
{
    public partial class WaitingButton : UserControl, IViewFor<WaitingButtonViewModel>
    {
        /// <summary>
        /// Stores the view model; the constructor fills it with one tied to this instance.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(WaitingButtonViewModel),
                typeof(WaitingButton), new PropertyMetadata());

        /// <summary>
        /// Changes are copied into the view model's Text, which in turn drives the button's
        /// Content.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text),
            typeof(string), typeof(WaitingButton), new PropertyMetadata(OnTextChanged));

        /// <summary>
        /// Number of one-second countdown steps shown after a click; zero or a negative value skips
        /// the countdown.
        /// </summary>
        public static readonly DependencyProperty SecondsToWaitProperty =
            DependencyProperty.Register(nameof(SecondsToWait), typeof(int), typeof(WaitingButton),
                new PropertyMetadata(OnSecondsToWaitChanged));

        /// <summary>
        /// The command run on each click; a change also rebuilds the view model's click command.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ReactiveCommand<Unit, Unit>),
                typeof(WaitingButton), new PropertyMetadata(OnCommandChanged));

        public WaitingButton()
        {
            InitializeComponent();
            // The change callbacks ignore values set while ViewModel is still null, so it is
            // created right after the markup loads.
            ViewModel = new WaitingButtonViewModel(this);

            // Bindings exist only while the control is activated and are disposed when it
            // deactivates.
            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, x => x.Content, x => x.MainButton.Content).DisposeWith(disposable);
                this.BindCommand(ViewModel, x => x.ClickCommand, x => x.MainButton).DisposeWith(disposable);
                // WhenAnyObservable switches to each new stream assigned to IsEnabled, so the view
                // model can swap it during and after a click.
                this.WhenAnyObservable(vm => vm.ViewModel.IsEnabled)
                    .BindTo(this, v => v.MainButton.IsEnabled).DisposeWith(disposable);
            });

            // Загружаем ресурсы стилей темы приложения.
            // Конструктор вызываеться 1 раз при создании контрола.
            var resourceService = Locator.Current?.GetService<BaseResourceService>();
            resourceService?.SetTheme(Resources);
        }

        public WaitingButtonViewModel ViewModel
        {
            get => (WaitingButtonViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Non-generic access for ReactiveUI; the setter casts, so a value of another type throws
        /// InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (WaitingButtonViewModel) value;
        }

        public string Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public int SecondsToWait
        {
            get => (int) GetValue(SecondsToWaitProperty);
            set => SetValue(SecondsToWaitProperty, value);
        }

        public ReactiveCommand<Unit, Unit> Command
        {
            get => (ReactiveCommand<Unit, Unit>) GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// A change made before the view model exists, or on another sender type, is dropped and
        /// never applied later.
        /// </summary>
        private static void OnTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is WaitingButton box && box.ViewModel != null)
                box.ViewModel.Text = (string) e.NewValue;
        }

        private static void OnSecondsToWaitChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is WaitingButton box && box.ViewModel != null)
                box.ViewModel.SecondsToWait = (int) e.NewValue;
        }

        /// <summary>
        /// Unlike the other callbacks this casts the sender directly rather than testing its type.
        /// </summary>
        private static void OnCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = ((WaitingButton) sender).ViewModel;

            if (vm != null)
            {
                vm.Command = (ReactiveCommand<Unit, Unit>) e.NewValue;
                // Click reads vm.Command when it runs, so the new click command uses the command
                // just assigned.
                vm.ClickCommand = ReactiveCommand.CreateFromObservable(() => vm.Click());
                // A null command, as when the binding has no source yet, leaves IsEnabled null,
                // which WhenAnyObservable follows as an empty stream.
                vm.IsEnabled = vm.Command?.CanExecute;
            }
        }
    }
}
