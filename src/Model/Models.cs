/*
 * Plain data holders with no logic of their own: a card's payment state, the company's details,
 * the device configuration and a payment type, filled and read by other code such as
 * Tickets.SaveTicket, which copies a PaymentObjectModel into a ticket row.
 */
using System;

namespace DalviTix.Model
{
    public class PaymentObjectModel
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public bool Status { get; set; }
        public bool Active { get; set; }
        public bool WithServiceResponse { get; set; }
        public int TotalBalance { get; set; }
        public int CurrentBalance { get; set; }
        public int RoomId { get; set; }
        public int OfferId { get; set; }
        /// <summary>
        /// A field, not a property, and it starts as an empty string, whereas the Code and OldRoom
        /// properties start null; SaveTicket still turns a null in any of the three into an empty
        /// string.
        /// </summary>
        public string OfferName = string.Empty;
        public int OfferDays { get; set; }
        public decimal OfferPrice { get; set; }
        public int PackTypeAT { get; set; }
        /// <summary>
        /// SaveTicket writes this zero-padded to eight digits, so 42 becomes 00000042.
        /// </summary>
        public int Transaction { get; set; }
        public DateTime InitDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime LastIssuedDate { get; set; }
        public DateTime LastReceivedDate { get; set; }
        public int NumberOfIssues { get; set; }
        public string OldRoom { get; set; }
    }

    public class CompanyModel
    {
        public string Center { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Vatnumber { get; set; }
        public string Mail { get; set; }
    }

    public class ConfigModel
    {
        public int Model { get; set; }
        public int CardModel { get; set; }
        public int Expiration { get; set; }
        public decimal Deposit { get; set; }
        public int TimeOffset { get; set; }
        public DateTime DateTimeUtcNow { get; set; }
        public bool BalanceReturn { get; set; }
    }

    public class PaymentTypeModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
