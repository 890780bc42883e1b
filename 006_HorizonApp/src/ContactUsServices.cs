/*
 * Sends an email request to a remote mail service by posting the model as UTF-8 JSON and turning
 * the reply into a StatusModel. A non-success reply's body is still read as a StatusModel, and
 * that status is also logged. Any exception, such as a network or parse failure, becomes ErrorCode
 * -1 with the exception message, returned through ErrorLogger.LogError.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Mail;
using LogHandler;
using Newtonsoft.Json;
using Horizon.App.Models;

namespace Horizon.App
{
    public class ContactUsServices
    {
        public async Task<StatusModel> SendEmail(EmailModel emailModel)
        {
            var result = new StatusModel();
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // The full endpoint is stored as the base address and then passed again as the
                    // request URI, so the post goes to exactly that address.
                    httpClient.BaseAddress = new Uri("https://api.contact-service.example/api/Mails/SendMail");
                    var content = new StringContent(JsonConvert.SerializeObject(emailModel), Encoding.UTF8, "application/json");
                    var res = await httpClient.PostAsync(httpClient.BaseAddress, content);
                    var path = AppDomain.CurrentDomain.BaseDirectory;
                    if (!res.IsSuccessStatusCode)
                    {
                        result = await res.Content.ReadAsAsync<StatusModel>();
                        ErrorLogger.LogError("SendEmail", new List<StatusModel> { result });
                    }
                    else
                    {
                        result = await res.Content.ReadAsAsync<StatusModel>();
                    }

                    return result;
                }
            }
            catch (Exception ex)
            {
                result.ErrorCode = -1;
                result.Error = ex.Message;
                return ErrorLogger.LogError("SendEmail", new List<StatusModel> { result });
            }
        }
    }
}
