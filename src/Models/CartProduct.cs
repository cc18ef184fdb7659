/*
 * One cart line as posted to the server; tests expect its fields in this order.
 */
namespace WelmeRia.Models
{
    public class CartProduct
    {
        public int CartId { get; set; }
        public int ProductId { get; set; }
        public int Quantity { get; set; }
        public decimal Rate { get; set; }
        public int UserId { get; set; }
    }
}
