using FluentValidation;
using FluentValidation.Results;

namespace Plugin.Sdk.Wpf.Validators
{
    /// <summary>
    /// Валидатор кода страны телефона.
    /// </summary>
    /// <seealso cref="FluentValidation.AbstractValidator{T}" />
    public class PhoneCountryCodeValidator : AbstractValidator<string>
    {
        #region <Methods>

        /// <inheritdoc/>
        public new ValidationResult Validate(string context)
        {
            // Null becomes empty so that the Replace call below cannot throw.
            context ??= string.Empty;
            // A leading plus is removed so that "+7" and "7" are checked the same way.
            context = context.Replace("+", string.Empty);

            return base.Validate(context);
        }

        #endregion
    }
}
