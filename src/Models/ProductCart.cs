/*
 * A product with its case rate and the quantity chosen for the cart.
 */
namespace WelmeRia.Models
{
    public class ProductCart
    {
        public int ProductId { get; set; }
        public string Productname { get; set; }
        public decimal CaseRate { get; set; }
        public int CartQty { get; set; }
    }
}
