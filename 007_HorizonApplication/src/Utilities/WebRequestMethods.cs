/*
 * Wraps JSON POST calls and JSON conversion for the services. PostRequest returns the response
 * body as a string on success and the integer -1 on any failure it handles, so callers receive an
 * object. They pass that object to ObjectToType, which converts either a string or any other
 * object into the requested type and reports success as a bool.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using static HorizonApplication.Models.InfrastructureModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft;
using Newtonsoft.Json;
using Serilog;
using HorizonApplication.Models;
using HorizonApplication.Services;
using HorizonApplication.Statics;
using System.Net.Http;

namespace HorizonApplication.Utilities
{
    public static class WebRequestMethods
    {
        public static async Task<object> PostRequest(
                                                string url,
                                                string parameters,
                                                Dictionary<string, string> headers = null,
                                                string baseUrl = "https://api.product.example")
        {
            // The target is baseUrl, then /api/, then url. A malformed result throws here, outside
            // the try, so the exception reaches the caller.
            var rootUrl = baseUrl + "/api/" + url;
            var uri = new Uri(rootUrl);
            try
            {
                //Create Http Client
                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = uri;

                    //Request Header
                    httpClient.DefaultRequestHeaders.Accept.Add(
                        new MediaTypeWithQualityHeaderValue("application/json"));

                    //Add Additional Header
                    if (headers != null && headers.Count > 0)
                    {
                        foreach (var header in headers)
                        {
                            httpClient.DefaultRequestHeaders.Add(header.Key, header.Value);
                        }
                    }

                    //Validate the given parameters
                    var serilizedContent = JsonConvert.DeserializeObject(parameters);

                    //Create HttpContent
                    var content = new StringContent(
                                    parameters,
                                    System.Text.Encoding.UTF8,
                                    "application/json");

                    // The full address was set as BaseAddress, so the request is posted straight
                    // to it.
                    HttpResponseMessage response = await httpClient.PostAsync(httpClient.BaseAddress, content);

                    string resultContent = await response.Content.ReadAsStringAsync();

                    // Non-success responses log the status code and the posted content, not the
                    // response body, and return -1.
                    if (!response.IsSuccessStatusCode)
                    {
                        Log.Error($"URL: {uri} \n Response Status Code : {response.StatusCode} \n Post Content: {parameters}");
                        return -1;
                    }
                    return resultContent;
                }
            }
            catch (Exception exp)
            {
                Log.Error($"URL: {uri} \n Exception : {exp.ToString()} \n Post Content: {parameters}");
                return -1;
            }
        }

        /// <summary>
        /// A string is deserialized as it is; anything else, such as the -1 failure value, is
        /// serialized to JSON first. Any exception, including one from a null obj, is logged and
        /// returns false, and result is left unchanged.
        /// </summary>
        public static bool ObjectToType<T>(object obj, ref T result)
        {
            try
            {
                string objAsString = obj.GetType() == typeof(string) ? obj.ToString() : JsonConvert.SerializeObject(obj);
                result = JsonConvert.DeserializeObject<T>(objAsString);
                return true;
            }
            catch (Exception exp)
            {
                Log.Error(exp.ToString());
                return false;
            }
        }
    }
}
