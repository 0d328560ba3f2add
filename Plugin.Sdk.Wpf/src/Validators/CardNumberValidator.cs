/*
 * Accepts a string of exactly 10 characters; the characters themselves are not checked.
 */
using FluentValidation;
using FluentValidation.Results;

namespace Plugin.Sdk.Wpf.Validators
{
    /// <summary>
    /// Валидатор номера карты клиента.
    /// </summary>
    /// <seealso cref="FluentValidation.AbstractValidator{T}" />
    public class CardNumberValidator : AbstractValidator<string>
    {
        #region .Ctor

        public CardNumberValidator()
        {
            RuleFor(item => item).Length(10).NotEmpty().NotNull();
        }

        #endregion

        /// <inheritdoc />
        public new ValidationResult Validate(string context)
        {
            // Null becomes empty so that it fails the length rule. The method is declared with
            // new, so this step runs only when called through this type.
            context ??= string.Empty;

            return base.Validate(context);
        }
    }
}
