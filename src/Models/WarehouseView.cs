/*
 * A warehouse offered at login, by id and name.
 */
namespace WelmeRia.Models
{
    public class WarehouseView
    {
        public string WarehouseId { get; set; }
        public string Warehousename { get; set; }
    }
}
