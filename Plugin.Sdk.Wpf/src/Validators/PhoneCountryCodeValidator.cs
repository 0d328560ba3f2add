/*
 * Accepts a string only if, after its plus signs are removed, it equals one of the listed
 * international dialling codes. PhoneValidator uses it to test the leading digits of a phone
 * number, longest prefix first. The lookup is an exact, case-sensitive set match, so leading
 * zeros, spaces or extra digits make a code invalid: "7" passes, but "07" and "7 " do not.
 */
using System.Collections.Generic;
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
        /// <summary>
        /// ITU-T E.164 country codes of one to three digits, and the four-digit codes of the North
        /// American Numbering Plan's countries and territories other than the US and Canada.
        /// </summary>
        private static readonly HashSet<string> CountryCodes = new HashSet<string>
        {
            "1", "7",
            "20", "27", "30", "31", "32", "33", "34", "36", "39", "40", "41", "43", "44", "45", "46", "47", "48", "49",
            "51", "52", "53", "54", "55", "56", "57", "58", "60", "61", "62", "63", "64", "65", "66", "81", "82", "84",
            "86", "90", "91", "92", "93", "94", "95", "98",
            "211", "212", "213", "216", "218", "220", "221", "222", "223", "224", "225", "226", "227", "228", "229",
            "230", "231", "232", "233", "234", "235", "236", "237", "238", "239", "240", "241", "242", "243", "244",
            "245", "246", "247", "248", "249", "250", "251", "252", "253", "254", "255", "256", "257", "258", "260",
            "261", "262", "263", "264", "265", "266", "267", "268", "269", "290", "291", "297", "298", "299",
            "350", "351", "352", "353", "354", "355", "356", "357", "358", "359", "370", "371", "372", "373", "374",
            "375", "376", "377", "378", "379", "380", "381", "382", "383", "385", "386", "387", "389", "420", "421",
            "423", "500", "501", "502", "503", "504", "505", "506", "507", "508", "509", "590", "591", "592", "593",
            "594", "595", "596", "597", "598", "599", "670", "672", "673", "674", "675", "676", "677", "678", "679",
            "680", "681", "682", "683", "685", "686", "687", "688", "689", "690", "691", "692", "800", "808", "850",
            "852", "853", "855", "856", "870", "878", "880", "881", "882", "883", "886", "888", "960", "961", "962",
            "963", "964", "965", "966", "967", "968", "970", "971", "972", "973", "974", "975", "976", "977", "979",
            "992", "993", "994", "995", "996", "998",
            "1242", "1246", "1264", "1268", "1284", "1340", "1345", "1441", "1473", "1649", "1658", "1664", "1670",
            "1671", "1684", "1721", "1758", "1767", "1784", "1787", "1809", "1829", "1849", "1868", "1869", "1876",
            "1939"
        };

        #region .Ctor

        public PhoneCountryCodeValidator()
        {
            // The method group binds HashSet.Contains as the predicate. The static set is shared
            // by every instance and is never changed.
            RuleFor(item => item).Must(CountryCodes.Contains);
        }

        #endregion

        #region <Methods>

        /// <inheritdoc/>
        public new ValidationResult Validate(string context)
        {
            // Null maps to empty, which is not in the set, so it fails instead of reaching the
            // predicate as null.
            context ??= string.Empty;
            // Every plus is removed, not only a leading one: "+44" and "4+4" both become "44",
            // which passes.
            context = context.Replace("+", string.Empty);

            // Declared with new rather than override, so calls through AbstractValidator<string>
            // or IValidator skip the two steps above.
            return base.Validate(context);
        }

        #endregion
    }
}
