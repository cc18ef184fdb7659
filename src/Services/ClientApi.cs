using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using WelmeRia.Models;

namespace WelmeRia.Services
{
    public static class ClientApi
    {
        // The ClientApi server's address; a host or a test points it elsewhere.
        public static string Url { get; set; } = "https://shop.example/ClientApi/";

        static readonly HttpClient client = new HttpClient();

        // These block until the server answers, as the pages read the items when OnAppearing returns.
        public static List<ProductCart> GetProducts() => Get<List<ProductCart>>("api/Product/GetProducts");

        public static List<DealerView> GetDealers() => Get<List<DealerView>>("api/Dealer/GetDealers");

        static T Get<T>(string path) => JsonConvert.DeserializeObject<T>(client.GetStringAsync(Url + path).Result);
    }
}
