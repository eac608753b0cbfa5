namespace Ares
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using System.Web;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;

    /// <summary>
    /// Klient REST rozhraní ARES (ekonomické subjekty a číselníky) pro AresClient. Odpověď s chybovým
    /// stavem hlásí jako HttpException se stavovým kódem; požadavek proběhne už při volání metody.
    /// </summary>
    public class AresServiceClient
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore
        };

        private readonly HttpClient httpClient;

        public AresServiceClient(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public string BaseUrl { get; set; }

        /// <summary>GET /ekonomicke-subjekty/{ico}: základní údaje subjektu.</summary>
        public Task<EkonomickySubjekt> VratEkonomickySubjektAsync(string ico)
        {
            return Task.FromResult(Send<EkonomickySubjekt>(HttpMethod.Get, "/ekonomicke-subjekty/" + Uri.EscapeDataString(ico), null));
        }

        /// <summary>POST /ekonomicke-subjekty/vyhledat: vyhledání subjektů podle filtru.</summary>
        public Task<EkonomickeSubjektySeznam> VyhledejEkonomickeSubjektyAsync(EkonomickeSubjektyKomplexFiltr filtr)
        {
            return Task.FromResult(Send<EkonomickeSubjektySeznam>(HttpMethod.Post, "/ekonomicke-subjekty/vyhledat", filtr));
        }

        /// <summary>POST /ciselniky-nazevniky/vyhledat: položky číselníku.</summary>
        public Task<CiselnikySeznam> VyhledejCiselnikAsync(CiselnikyZakladniFiltr filtr)
        {
            return Task.FromResult(Send<CiselnikySeznam>(HttpMethod.Post, "/ciselniky-nazevniky/vyhledat", filtr));
        }

        private T Send<T>(HttpMethod method, string path, object body)
        {
            using (HttpRequestMessage request = new HttpRequestMessage(method, BaseUrl.TrimEnd('/') + path))
            {
                if (body != null)
                    request.Content = new StringContent(JsonConvert.SerializeObject(body, Settings), Encoding.UTF8, "application/json");
                request.Headers.Accept.ParseAdd("application/json");
                using (HttpResponseMessage response = httpClient.SendAsync(request).Result)
                {
                    string text = response.Content.ReadAsStringAsync().Result;
                    if (!response.IsSuccessStatusCode)
                    {
                        Chyba chyba = null;
                        try { chyba = JsonConvert.DeserializeObject<Chyba>(text, Settings); } catch (JsonException) { }
                        throw new HttpException((int)response.StatusCode, chyba != null && chyba.Popis != null ? chyba.Popis : response.ReasonPhrase);
                    }
                    return JsonConvert.DeserializeObject<T>(text, Settings);
                }
            }
        }
    }

    public class Chyba
    {
        public KodChybyEnum? Kod { get; set; }
        public string Popis { get; set; }
    }

    public class Adresa
    {
        public string NazevObce { get; set; }
        public string NazevUlice { get; set; }
        public int? CisloDomovni { get; set; }
        public int? Psc { get; set; }
        public string TextovaAdresa { get; set; }
    }

    public class EkonomickySubjekt
    {
        public string Ico { get; set; }
        public string ObchodniJmeno { get; set; }
        public string Dic { get; set; }
        public string DicSkDph { get; set; }
        public Adresa Sidlo { get; set; }
    }

    public class EkonomickeSubjektySeznam
    {
        public int PocetCelkem { get; set; }
        public List<EkonomickySubjekt> EkonomickeSubjekty { get; set; } = new List<EkonomickySubjekt>();
    }

    public class EkonomickeSubjektyKomplexFiltr
    {
        public int Start { get; set; }
        public int Pocet { get; set; }
        public string ObchodniJmeno { get; set; }
    }

    public class CiselnikyZakladniFiltr
    {
        public int Start { get; set; }
        public int Pocet { get; set; }
        public string ZdrojCiselniku { get; set; }
        public string KodCiselniku { get; set; }
    }

    public class CiselnikySeznam
    {
        public List<Ciselnik> Ciselniky { get; set; } = new List<Ciselnik>();
    }

    public class Ciselnik
    {
        public string KodCiselniku { get; set; }
        public List<PolozkaCiselniku> PolozkyCiselniku { get; set; } = new List<PolozkaCiselniku>();
    }

    public class PolozkaCiselniku
    {
        public string Kod { get; set; }
        public List<NazevPolozky> Nazev { get; set; } = new List<NazevPolozky>();
        public DateTimeOffset? PlatnostDo { get; set; }
    }

    public class NazevPolozky
    {
        public string KodJazyka { get; set; }
        public string Nazev { get; set; }
    }
}
