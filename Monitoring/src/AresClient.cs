/*
 * Wraps the generated AresServiceClient to look up subjects by ICO or by name and to load
 * codebooks, turning each reply into a flat AresSubjectResponse. The constructor creates one
 * HttpClient, hands it to AresServiceClient and points that client at BaseUrl. Every lookup then
 * blocks on the async call through .Result. GetBasic and GetBasicByName map the Sidlo address
 * parts to strings, so a missing Sidlo, or a house number or zip that prints as 0, becomes an
 * empty string. On an HttpException or AggregateException they return IsOk = false instead of
 * throwing, and other exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Web;
using Ares;
using Common;

namespace Monitoring
{
    public class AresClient : IDisposable
    {
        // Root of the ARES REST service (app.config key AresURL).
        public static string BaseUrl = ConfigurationManager.AppSettings["AresURL"] ?? "https://ares.gov.cz/ekonomicke-subjekty-v-be/rest";

        /// <summary>
        /// Created by this instance and shared with ServiceClient; Dispose disposes it.
        /// </summary>
        private HttpClient HttpClient;
        private AresServiceClient ServiceClient;

        public AresClient()
        {
            HttpClient = new HttpClient();
            ServiceClient = new AresServiceClient(HttpClient);
            // BaseUrl is static and is read only here, so a new value affects only clients
            // constructed afterwards.
            ServiceClient.BaseUrl = BaseUrl;
        }

        /// <summary>
        /// Requests up to 9999 items of one codebook and maps each Kod to its Czech name. Items
        /// with the same Kod are grouped, and the one sorting last by PlatnostDo wins. That item's
        /// first Nazev entry with KodJazyka "cs" becomes the value. Only the first returned
        /// codebook is used, and First throws when no codebook comes back or the winning item has
        /// no cs name.
        /// </summary>
        public Dictionary<string, string> GetCodebooks(string source, string codebook)
        {
            var ret = this.ServiceClient.VyhledejCiselnikAsync(new CiselnikyZakladniFiltr
            {
                Start = 0,
                Pocet = 9999,
                ZdrojCiselniku = source,
                KodCiselniku = codebook
            }).Result;
            return ret.Ciselniky.First().PolozkyCiselniku
                .GroupBy(x => x.Kod)
                .ToDictionary(x => x.First().Kod, x => x.OrderBy(n => n.PlatnostDo).Last().Nazev.Where(n => n.KodJazyka == "cs").First().Nazev);
        }

        public AresSubjectResponse GetBasic(string ico)
        {
            try
            {
                // ValidateIC may rewrite the input; the rewritten ico is what gets queried and
                // what a failure response reports.
                ico = BusinessLogic.ValidateIC(ico);
                var subject = this.ServiceClient.VratEkonomickySubjektAsync(ico).Result;
                // The null-conditional makes a missing Sidlo give an empty string; a number that
                // prints as 0 is also treated as absent.
                var houseNumber = subject.Sidlo?.CisloDomovni.ToString() ?? string.Empty;
                if (houseNumber == "0") houseNumber = string.Empty;
                var zip = subject.Sidlo?.Psc.ToString() ?? string.Empty;
                if (zip == "0") zip = string.Empty;
                // Dic is the default VAT number; a DicSkDph starting with CZ699 takes its place.
                var DIC = subject.Dic;
                if (subject.DicSkDph?.StartsWith("CZ699") ?? false)
                    DIC = subject.DicSkDph;
                return new AresSubjectResponse
                {
                    IsOk = true,
                    IdentificationNumber = subject.Ico,
                    VAT = DIC,
                    Name = subject.ObchodniJmeno,
                    City = subject.Sidlo?.NazevObce ?? string.Empty,
                    HouseNumber = houseNumber,
                    Street = subject.Sidlo?.NazevUlice ?? string.Empty,
                    Zip = zip,
                    Address = subject.Sidlo?.TextovaAdresa ?? string.Empty
                };
            }
            catch (Exception ex) when (ex is HttpException || ex is AggregateException)
            {
                // .Result wraps task faults in AggregateException, so HTTP failures end here as an
                // IsOk = false response that carries the exception; callers check IsOk rather than
                // catching.
                return new AresSubjectResponse
                {
                    IsOk = false,
                    IdentificationNumber = ico,
                    VAT = string.Empty,
                    Name = string.Empty,
                    City = string.Empty,
                    HouseNumber = string.Empty,
                    Street = string.Empty,
                    Zip = string.Empty,
                    Address = string.Empty,
                    Exception = ex
                };
            }
            catch (Exception ex)
            {
                // Any exception other than the two above propagates to the caller.
                throw ex;
            }
        }

        public AresSubjectResponse GetBasicByName(string name)
        {
            try
            {
                // Only one match is requested (Pocet = 1), so when several subjects share the name
                // the service's ordering decides which one is returned.
                var result = this.ServiceClient.VyhledejEkonomickeSubjektyAsync(new EkonomickeSubjektyKomplexFiltr
                {
                    Pocet = 1,
                    Start = 0,
                    ObchodniJmeno = name
                }).Result;
                if(result.EkonomickeSubjekty.Count > 0)
                {
                    var subject = result.EkonomickeSubjekty.First();
                    var houseNumber = subject.Sidlo?.CisloDomovni.ToString() ?? string.Empty;
                    if (houseNumber == "0") houseNumber = string.Empty;
                    var zip = subject.Sidlo?.Psc.ToString() ?? string.Empty;
                    if (zip == "0") zip = string.Empty;
                    // Unlike GetBasic, VAT here is always Dic; DicSkDph is not consulted.
                    var VAT = subject.Dic;
                    return new AresSubjectResponse
                    {
                        IsOk = true,
                        IdentificationNumber = subject.Ico,
                        VAT = VAT,
                        Name = subject.ObchodniJmeno,
                        City = subject.Sidlo?.NazevObce ?? string.Empty,
                        HouseNumber = houseNumber,
                        Street = subject.Sidlo?.NazevUlice ?? string.Empty,
                        Zip = zip,
                        Address = subject.Sidlo?.TextovaAdresa ?? string.Empty
                    };
                }
                // No match gives IsOk = false with every field empty; the failure path below
                // returns the same shape, and neither sets Exception.
                return new AresSubjectResponse
                {
                    IsOk = false,
                    IdentificationNumber = string.Empty,
                    VAT = string.Empty,
                    Name = string.Empty,
                    City = string.Empty,
                    HouseNumber = string.Empty,
                    Street = string.Empty,
                    Zip = string.Empty,
                    Address = string.Empty
                };
            }
            catch (Exception ex) when (ex is HttpException || ex is AggregateException)
            {
                return new AresSubjectResponse
                {
                    IsOk = false,
                    IdentificationNumber = string.Empty,
                    VAT = string.Empty,
                    Name = string.Empty,
                    City = string.Empty,
                    HouseNumber = string.Empty,
                    Street = string.Empty,
                    Zip = string.Empty,
                    Address = string.Empty
                };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Dispose()
        {
            // Only the HttpClient is disposed; ServiceClient keeps its reference to it.
            this.HttpClient.Dispose();
            this.HttpClient = null;
        }
    }

    /// <summary>
    /// Both lookups fill the address fields with empty strings rather than null; Name, VAT and
    /// IdentificationNumber on success come straight from the reply.
    /// </summary>
    public class AresSubjectResponse
    {
        /// <summary>
        /// True only when a subject was found and mapped.
        /// </summary>
        public bool IsOk { get; set; }

        public string Name { get; set; }

        public string Street { get; set; }

        public string HouseNumber { get; set; }

        public string City { get; set; }

        public string Zip { get; set; }

        public string IdentificationNumber { get; set; }

        public string VAT { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// Set only by GetBasic when it catches an HTTP or aggregate failure; null in every other
        /// response.
        /// </summary>
        public Exception Exception { get; set; }

    }
}
