/*
 * Checks that a phone number has 11 or 12 characters, ignoring plus signs, and that its first one
 * to four characters form a known country code.
 */
using System;
using FluentValidation;
using FluentValidation.Results;

namespace Plugin.Sdk.Wpf.Validators
{
    /// <summary>
    /// Валидатор телефонного номера.
    /// </summary>
    /// <seealso cref="FluentValidation.AbstractValidator{T}" />
    public class PhoneValidator : AbstractValidator<string>
    {
        #region .Ctor

        public PhoneValidator()
        {
            // Rules keep running after a failure, so the country-code check also receives short or
            // empty input.
            RuleFor(item => item).Length(11, 12).NotEmpty().NotNull().Must(CheckRealCountryCode);
        }

        #endregion

        /// <inheritdoc />
        public new ValidationResult Validate(string context)
        {
            context ??= string.Empty;
            context = context.Replace("+", string.Empty);

            return base.Validate(context);
        }

        #region Private

        private bool CheckRealCountryCode(string value)
        {
            // Guards the Substring calls below against input that the length rule already rejects.
            if (value.Length <= 4)
            {
                return false;
            }

            var validator = new PhoneCountryCodeValidator();

            // Prefixes are tried longest first, and one match is enough. For "79991234567",
            // "7999", "799" and "79" miss, and "7" matches.
            if (validator.Validate(value.Substring(0, 4)).IsValid)
            {
                return true;
            }

            if (validator.Validate(value.Substring(0, 3)).IsValid)
            {
                return true;
            }

            if (validator.Validate(value.Substring(0, 2)).IsValid)
            {
                return true;
            }

            if (validator.Validate(value.Substring(0, 1)).IsValid)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
