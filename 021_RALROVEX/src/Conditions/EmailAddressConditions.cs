/*
 * Two validation conditions for Infragistics editors: one accepts a single e-mail address, the
 * other a delimited list of them. The list condition splits its input and runs the single-address
 * condition on every non-blank piece, so both apply the same address rule.
 */
using System;
using System.Net.Mail;
using Infragistics.Win;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Conditions
{
    public class EmailAddressCondition : ICondition
    {
        public object Clone()
        {
            return new EmailAddressCondition();
        }

        /// <summary>
        /// Accepts only a non-empty string that System.Net.Mail.MailAddress can parse. A
        /// non-string, null or empty value gives false, and a FormatException from the parse is
        /// turned into false.
        /// </summary>
        public bool Matches(object value, IConditionContextProvider contextProvider)
        {
            var text = value as string;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            try
            {
                new MailAddress(text);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        #pragma warning disable 67
        public event EventHandler PropertyChanged;
        #pragma warning restore 67
    }

    public class EmailAddressesCondition : ICondition
    {
        /// <summary>
        /// Upper bound on how many addresses one value may hold, 10 by default; Clone copies it.
        /// </summary>
        private readonly int _maxAllowedAddresses;
        public EmailAddressesCondition(int maxAllowedAddresses = 10)
        {
            _maxAllowedAddresses = maxAllowedAddresses;
        }

        public object Clone()
        {
            return new EmailAddressesCondition(_maxAllowedAddresses);
        }

        public bool Matches(object value, IConditionContextProvider contextProvider)
        {
            if (!(value is string))
            {
                return false;
            }

            if (string.IsNullOrEmpty((string)value))
            {
                return false;
            }

            string[] addresses = ((string)value).Split(new[] { ',', ';', ' ' });

            var emailCondition = new EmailAddressCondition();
            int addressCount = 0;
            foreach (string address in addresses)
            {
                if (string.IsNullOrEmpty(address.Trim()))
                    continue;
                if(!emailCondition.Matches(address, contextProvider))
                    return false;

                addressCount++;
            }
            // At least one address is required, so text made only of separators counts zero and
            // fails; with the default limit, eleven valid addresses also fail.
            return addressCount > 0 && addressCount <= _maxAllowedAddresses;
        }

        public event EventHandler PropertyChanged;
    }
}
