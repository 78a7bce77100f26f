/*
 * Collects a user's feedback text together with contact and product purchase details, and renders
 * them as a plain-text customer care summary.
 */
using System;
using System.Text;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Source.Services
{
    public class FeedbackInfo
    {
        public User User { get; set; }
        public string Description { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string StreetAddress { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string PhoneNumber { get; set; }
        public string EmailAddress { get; set; }
        public string SerialNumber { get; set; }
        public string ModelNumber { get; set; }
        public string PurchaseLocation { get; set; }
        public string PurchaseDate { get; set; }

        public FeedbackInfo()
        {
        }

        /// <summary>
        /// Returns null only when both names are null or empty. Otherwise it joins them with one
        /// space, so a lone first name "Ann" gives "Ann " with a trailing space.
        /// </summary>
        public string BuildFullName()
        {
            return string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(LastName)
                ? null
                : FirstName + " " + LastName;
        }

        /// <summary>
        /// Writes one labelled line per field in a fixed order, each ending in the platform newline
        /// from AppendLine. A null field prints as an empty value after its label. The report time
        /// comes from the local clock on every call, read twice, once for the date and once for the
        /// time.
        /// </summary>
        public override string ToString()
        {
            return new StringBuilder()
                .AppendLine("Customer Care Summary:")
                .AppendLine("- User Feedback: " + Description)
                .AppendLine("- Report Time: " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString())
                .AppendLine("- First Name: " + FirstName)
                .AppendLine("- Last Name: " + LastName)
                .AppendLine("- Address: " + StreetAddress)
                .AppendLine("- City: " + City)
                .AppendLine("- State: " + State)
                .AppendLine("- ZIP Code: " + PostalCode)
                .AppendLine("- Phone Number: " + PhoneNumber)
                .AppendLine("- Email Address: " + EmailAddress)
                .AppendLine("- Serial Number: " + SerialNumber)
                .AppendLine("- Model Number: " + ModelNumber)
                .AppendLine("- Purchase Location: " + PurchaseLocation)
                .AppendLine("- Purchase Date: " + PurchaseDate)
                .ToString();
        }
    }
}
