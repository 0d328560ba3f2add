/*
 * Shows a modal notification window with a title, a message and one button that closes it. The
 * static ShowDialog is the entry point: it calls an Initialize extension on the current
 * application, then on the dispatcher thread builds the window through its internal constructor,
 * runs an extension call on it and blocks until it closes. That constructor creates the view model
 * holding the texts and a back reference to the window, binds its properties and close command
 * when the window activates, and applies a theme from a locator-registered resource service. The
 * view model lives in a dependency property so ReactiveUI reaches it through IViewFor.
 */
using Plugin.Sdk.Wpf.Extensions;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Splat;
using System.Reactive;
using System.Reactive.Disposables;
using System.Windows;

namespace Plugin.Sdk.Wpf.Dialogs
{
    /// <summary>
    ///     Диалоговое окно уведомлений
    /// </summary>
    public partial class NotificationDialog : Window, IViewFor<NotificationDialogViewModel>
    {
        #region -- Регион статических полей --

        /// <summary>
        ///     Свойство зависимости вью-модели
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(
                nameof(ViewModel),
                typeof(NotificationDialogViewModel),
                typeof(NotificationDialog));

        #endregion

        #region -- Регион конструкторов --

        /// <summary>
        ///     ctor
        /// </summary>
        public NotificationDialog()
        {
            // Leaves ViewModel null and sets up no bindings or theme, so the window shows only
            // what its markup defines.
            InitializeComponent();
        }

        /// <summary>
        ///     ctor
        /// </summary>
        internal NotificationDialog(string title, string text, string buttonText = null)
        {
            InitializeComponent();

            ViewModel = new NotificationDialogViewModel(this, title, text, buttonText);

            // Bindings are created on activation and disposed with the activation's disposables on
            // deactivation, so they do not keep the view model attached after the window goes
            // away.
            this.WhenActivated(
                disposables =>
                {
                    this.OneWayBind(ViewModel, x => x.Title, x => x.TitleBlock.Text)
                        .DisposeWith(disposables);

                    this.OneWayBind(ViewModel, x => x.Text, x => x.TextBlock.Text)
                        .DisposeWith(disposables);

                    this.OneWayBind(ViewModel, x => x.ButtonText, x => x.ContinueButton.Content)
                        .DisposeWith(disposables);

                    // Clicking the button runs CloseCommand, which closes this window through the
                    // view model's View reference.
                    this.BindCommand(ViewModel, x => x.CloseCommand, x => x.ContinueButton)
                        .DisposeWith(disposables);
                });

            // The null-conditional calls let the dialog open without a theme when no locator or
            // resource service is registered.
            Locator
                .Current
                ?.GetService<BaseResourceService>()
                ?.SetTheme(Resources);
        }

        #endregion

        #region -- Регион свойств --

        /// <summary>
        ///     Вью-модель
        /// </summary>
        public NotificationDialogViewModel ViewModel
        {
            get => (NotificationDialogViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Explicit implementation lets ReactiveUI get and set the view model as an object; setting
        /// a non-null value of another type throws an InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (NotificationDialogViewModel) value;
        }

        #endregion

        #region -- Регион открытых методов

        /// <summary>
        ///     Показать окно уведомлений
        /// </summary>
        public static void ShowDialog(string title, string text, string buttonText = null)
        {
            Application
                .Current
                .Initialize();

            // Invoke runs the window on the UI thread and blocks the caller until the modal dialog
            // is closed, so ShowDialog can be called from a background thread.
            Application
                .Current
                .Dispatcher
                .Invoke(
                    () =>
                    {
                        var dialog = new NotificationDialog(title, text, buttonText);

                        dialog.AttachingToIikoWindowProcess();

                        dialog.ShowDialog();
                    });
        }

        #endregion
    }

    /// <summary>
    ///     Вью-модель для <see cref="NotificationDialog" />
    /// </summary>
    public class NotificationDialogViewModel : ReactiveObject
    {
        #region -- Регион полей --

        private string _buttonText;

        private string _text;

        private string _title;

        #endregion

        #region -- Регион конструкторов --

        /// <summary>
        ///     ctor
        /// </summary>
        public NotificationDialogViewModel(NotificationDialog view, string title, string text, string buttonText)
        {
            View = view;
            Title = title;
            Text = text;
            ButtonText = buttonText;

            // A null button text falls back to the default caption, while an empty string is kept
            // as given.
            if (buttonText == null)
                ButtonText = "Хорошо";
            else
                ButtonText = buttonText;
        }

        #endregion

        #region -- Регион свойств --

        /// <summary>
        ///     Ссылка на вью
        /// </summary>
        public NotificationDialog View { get; }

        /// <summary>
        ///     Заголовок
        /// </summary>
        [Reactive]
        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        /// <summary>
        ///     Сообщение
        /// </summary>
        [Reactive]
        public string Text
        {
            get => _text;
            set => this.RaiseAndSetIfChanged(ref _text, value);
        }

        /// <summary>
        ///     Кнопка завершения
        /// </summary>
        [Reactive]
        public string ButtonText
        {
            get => _buttonText;
            set => this.RaiseAndSetIfChanged(ref _buttonText, value);
        }

        /// <summary>
        ///     Команда закрытия
        /// </summary>
        public ReactiveCommand<Unit, Unit> CloseCommand => ReactiveCommand.Create(View.Close);

        #endregion
    }
}
