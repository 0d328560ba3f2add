/*
 * Table-driven checks of the phone, card-number, date and PIN-code presenters and validators.
 */
using Plugin.Sdk.Wpf.Converters.Presenters;
using Plugin.Sdk.Wpf.Validators;
using Xunit;

namespace Plugin.Tests
{
    public class PresenterAndValidatorTests
    {
        /// <summary>
        /// The code is split off first, then the rest is grouped from the end as 2, 2 and the
        /// remainder. For example, 375291234567 gives code 375, then 29 123 45 67, and 12425551234
        /// takes 1242 rather than 1.
        /// </summary>
        [Theory]
        [InlineData("79161234567", "+7 916 123 45 67")]
        [InlineData("375291234567", "+375 29 123 45 67")]
        [InlineData("12425551234", "+1242 555 12 34")]
        public void PhonePresenter_GroupsByTheLongestRealCountryCode(string phone, string expected)
        {
            Assert.Equal(expected, new PhonePresenter().Convert(phone));
        }

        /// <summary>
        /// The plus sign is accepted; ten digits are too few, and 999 is not a real code even at
        /// full length.
        /// </summary>
        [Theory]
        [InlineData("+79161234567", true)]
        [InlineData("7916123456", false)]
        [InlineData("99912345678", false)]
        public void PhoneValidator_WantsTheLengthAndARealCountryCode(string phone, bool valid)
        {
            Assert.Equal(valid, new PhoneValidator().Validate(phone).IsValid);
        }

        [Theory]
        [InlineData("1234567890", true)]
        [InlineData("123456789", false)]
        [InlineData(null, false)]
        public void CardNumberValidator_WantsTenCharacters(string number, bool valid)
        {
            // A null number gives false instead of throwing.
            Assert.Equal(valid, new CardNumberValidator().Validate(number).IsValid);
        }

        /// <summary>
        /// An ISO date becomes dd.MM.yyyy, and the placeholder text passes through unchanged.
        /// </summary>
        [Theory]
        [InlineData("2024-03-05", "05.03.2024")]
        [InlineData("__.__.____", "__.__.____")]
        public void DatePresenter_FormatsADate_AndShowsThePlaceholderForNone(string text, string expected)
        {
            Assert.Equal(expected, new DatePresenter().Convert(text));
        }

        [Fact]
        public void PinCodePresenter_SpacesTheDigits()
        {
            Assert.Equal("1 2 3 4", new PinCodePresenter().Convert("1234"));
        }
    }
}
