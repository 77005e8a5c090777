/*
 * Checks an email address in two passes. It first applies a length check through
 * MLUtilityFunctions.IsValidName, then rewrites the domain part to its ASCII IDN form through
 * DomainMapper and matches the whole address against a pattern. The m_inValid field carries
 * DomainMapper's failure back to IsValidEmail, which resets it at the start of each call.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace LANVIREN
{
    class EmailValidator
    {
        /// <summary>
        /// Set by DomainMapper when IDN conversion throws, and read right after the Replace call.
        /// </summary>
        private bool m_inValid = false;

        internal bool IsValidEmail(string strInput)
        {
            m_inValid = false;

            if (string.IsNullOrEmpty(strInput) || !MLUtilityFunctions.IsValidName(strInput, DBColumSizes.EMAIL_SIZE))
            {
                return false;
            }
            else
            {
                // Group 1 is the first "@" and group 2 everything after it, so the domain is
                // converted before the pattern sees it.
                strInput = Regex.Replace(strInput, @"(@)(.+)$", DomainMapper);
                if (m_inValid)
                {
                    return false;
                }

                // true if email is valid
                return Regex.IsMatch(strInput, @"^(?("")(""[^""]+?""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$", RegexOptions.IgnoreCase);
            }
        }

        private string DomainMapper(Match match)
        {
            // Use IdnMapping class to convert Unicode domain names.
            IdnMapping idn = new IdnMapping();
            string domainName = match.Groups[2].Value;
            try
            {
                domainName = idn.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                m_inValid = true;
            }

            // Rebuilds "@" plus the domain. When conversion failed, the unconverted domain is
            // returned and only the flag records the error.
            return match.Groups[1].Value + domainName;
        }
    }
}
