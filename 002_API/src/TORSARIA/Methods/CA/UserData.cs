/*
 * Account record exchanged with the CA requests, plus client-side checks and input clean-up
 * helpers. Validate runs every check instead of stopping at the first. It ORs each failure's
 * EError bit into one value and appends its message, folding in the results from the phone, email
 * and address sub-records. The static helpers normalize names, phone numbers and SSNs.
 */
using System;
using System.Text.Json.Serialization;

namespace TORSARIA {
    public class UserData {
        [JsonInclude]
        public PrimaryKey Key;

        /// <summary>
        /// Each value is a single bit, so several failures combine. Missing first and last names
        /// alone give 0x0003.
        /// </summary>
        [Flags]
        public enum EError {
            eNone = 0x0000, // no errors
            eInvalidFirstName = 0x0001,
            eInvalidLastName = 0x0002,
            eInvalidDOB = 0x0004,
            eInvalidPhone = 0x0008,
            eInvalidEmail = 0x0010,
            eInvalidSSN = 0x0020,
            eInvalidPassword = 0x0040,
            eInvalidGender = 0x0080,
            eUserExists = 0x0100,
            eUserCreationFailed = 0x0200,
            eInvalidData = 0x400,
        }

        [JsonInclude]
        public string Password;

        [JsonInclude]
        public string FirstName;

        [JsonInclude]
        public string LastName;

        [JsonInclude]
        public string MiddleName;

        [JsonInclude]
        public string Suffix;

        [JsonInclude]
        public string SSN;

        [JsonInclude]
        public string Gender; // must be M, F or U

        [JsonInclude]
        public DateTime DOB; // universal time

        [JsonInclude]
        public CPhone Phone;

        [JsonInclude]
        public CEmail Email;

        [JsonInclude]
        public CAddress Address;

        /// <summary>
        /// pass is false when any check failed. error holds every failed flag, and errorMessage
        /// joins their messages in check order.
        /// </summary>
        public (bool pass, EError error, string errorMessage) Validate(bool inRequirePassword) {
            var error = EError.eNone;
            bool hasError = false;
            string errorMessage = "";
            if (FirstName == null || FirstName.Length == 0) {
                error |= EError.eInvalidFirstName;
                errorMessage += "First name is invalid. ";
                hasError = true;
            }
            if (LastName == null || LastName.Length == 0) {
                error |= EError.eInvalidLastName;
                errorMessage += "Last name is invalid. ";
                hasError = true;
            }
            // Accepts birth dates between 120 years ago and 2 years ago. An unset DOB,
            // DateTime.MinValue in year 1, plus 120 years is still far in the past, so it fails.
            if (DOB.AddYears(120) < DateTime.Today || DOB.AddYears(2) > DateTime.Today) {
                error |= EError.eInvalidDOB;
                errorMessage += "DOB is invalid. ";
                hasError = true;
            }
            // Only the length is checked, so any string of nine or more characters passes, dashes
            // included.
            if (SSN == null || SSN.Length < 9) {
                error |= EError.eInvalidSSN;
                errorMessage += "SSN is invalid. ";
                hasError = true;
            }
            // The password is optional unless inRequirePassword is set, but any password supplied
            // needs at least four characters.
            if (inRequirePassword || Password != null) {
                if (Password == null || Password.Length < 4) {
                    error |= EError.eInvalidPassword;
                    errorMessage += "Password is invalid. ";
                    hasError = true;
                }
            }
            var PhoneValidation = (Phone ?? new CPhone(null)).Validate();     // none given: as an empty one
            if (!PhoneValidation.pass) {
                error |= PhoneValidation.error;
                errorMessage += PhoneValidation.errorMessage;
                hasError = true;
            }
            // A missing email or address is also replaced by an empty one, which passes its check.
            var EmailValidation = (Email ?? new CEmail(null)).Validate();
            if (!EmailValidation.pass) {
                error |= EmailValidation.error;
                errorMessage += EmailValidation.errorMessage;
                hasError = true;
            }
            var AddressValidation = (Address ?? new CAddress(null, null, null, null)).Validate();
            if (!AddressValidation.pass) {
                error |= AddressValidation.error;
                errorMessage += AddressValidation.errorMessage;
                hasError = true;
            }
            // The comparison is case-sensitive, so a lowercase or null gender fails.
            if (Gender != "M" && Gender != "F" && Gender != "U") {
                error |= EError.eInvalidGender;
                errorMessage += "Gender is invalid";
                hasError = true;
            }
            return (!hasError, error, errorMessage);
        }

        public class CAddress {
            [JsonInclude]
            public PrimaryKey Key;

            [JsonInclude]
            public string Address;

            [JsonInclude]
            public string City;

            [JsonInclude]
            public string State;

            [JsonInclude]
            public string Zip;

            public CAddress(string address, string city, string state, string zip) {
                Address = address;
                City = city;
                State = state;
                Zip = zip;
            }

            public (bool pass, EError error, string errorMessage) Validate() {
                var error = EError.eNone;
                int hasError = 0;
                string errorMessage = "";
                return (hasError == 0, error, errorMessage);
            }
        }

        public class CEmail {
            [JsonInclude]
            public PrimaryKey Key;

            [JsonInclude]
            public string Address;

            public CEmail(string address) {
                Address = address;
            }

            /// <summary>
            /// A missing or empty address passes; otherwise the only rule is that it contains '@'.
            /// </summary>
            public (bool pass, EError error, string errorMessage) Validate() {
                var error = EError.eNone;
                bool hasError = false;
                string errorMessage = "";
                if (Address != null && Address.Length > 0 &&
                    !Address.Contains('@')) {
                    error = EError.eInvalidEmail;
                    errorMessage += "Email is invalid. ";
                    hasError = true;
                }
                return (!hasError, error, errorMessage);
            }

            public string Strip() => StripEmail(Address);

            public static string StripEmail(string inText) => inText?.Trim();
        }

        public class CPhone {
            [JsonInclude]
            public PrimaryKey Key;

            [JsonInclude]
            public string Number;

            public CPhone(string number) {
                Number = number;
            }

            /// <summary>
            /// A missing or empty number passes. Otherwise it needs ten characters before any
            /// stripping, so '(555) 123-4567' passes on length alone.
            /// </summary>
            public (bool pass, EError error, string errorMessage) Validate() {
                var error = EError.eNone;
                bool hasError = false;
                string errorMessage = "";
                if (Number != null && Number.Length > 0) {
                    if (Number.Length < 10) {
                        error = EError.eInvalidPhone;
                        errorMessage += "Phone is invalid. ";
                        hasError = true;
                    }
                }
                return (!hasError, error, errorMessage);
            }

            public string Strip() => StripPhoneNumber(Number);

            /// <summary>
            /// Removes dashes, parentheses and spaces, then one leading 1, so '1 (555) 123-4567'
            /// becomes '5551234567'. Other characters such as dots stay, and null stays null.
            /// </summary>
            public static string StripPhoneNumber(string inText) {
                if (inText == null) {
                    return null;
                }

                string res = inText.Replace("-", "");
                res = res.Replace("(", "");
                res = res.Replace(")", "");
                res = res.Replace(" ", "");
                if (res.Length == 0) {
                    return res;
                }

                if (res[0] == '1') {
                    res = res.Substring(1, res.Length - 1);
                }
                return res;
            }
        }

        /// <summary>
        /// Unlike StripPhoneNumber, null becomes an empty string. Dashes and spaces are removed and
        /// letters are uppercased.
        /// </summary>
        public static string SSN_Strip(string inText) => 
            inText == null ? "" : inText.Replace("-", "").Replace(" ", "").ToUpper();

        /// <summary>
        /// Trims the input, capitalizes only the first letter and lowercases the rest, so '
        /// mcDONALD ' becomes 'Mcdonald'. Null is returned as null, and blank input as an empty
        /// string.
        /// </summary>
        public static string FixName(string inName) {
            if (inName == null) {
                return inName;
            }
            inName = inName.Trim();
            if (inName.Length == 0) {
                return inName;
            }
            char f = Char.ToUpper(inName[0]);
            return f + inName.Substring(1).ToLower();
        }
    }
}
