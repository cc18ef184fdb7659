/*
 * A dealer as the server lists it; both discount rates arrive as strings.
 */
namespace WelmeRia.Models
{
    public class DealerView
    {
        public string DealerId { get; set; }
        public string Dealername { get; set; }
        public string Discountper { get; set; }
        public string SpecialDiscountper { get; set; }
    }
}
