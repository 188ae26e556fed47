/*
 * Records authenticated non-GET gateway requests as RequestLog rows in GatewayContext. Invoke
 * buffers the request body before running the rest of the pipeline, so downstream code can still
 * read it. Afterwards, even if the pipeline threw, it restores the original stream and logs the
 * claims, path, query and a password-masked body.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace OilMill_CashBox_Backend.Gateway.Logging

{
    public class RequestLoggingMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly ILogger<RequestLoggingMiddleware> _logger;
        public RequestLoggingMiddleware(RequestDelegate next, ILogger<RequestLoggingMiddleware> logger)
        {
            _next = next;
            _logger = logger;
        }


        public async Task Invoke(HttpContext httpContext, GatewayContext ctx)
        {
            Stream originalRequestBody = httpContext.Request.Body;
            // The body is read before _next so that downstream handlers see the buffered copy
            // rather than the consumed original.
            String requestBody = await GetRequestBody(httpContext.Request);

            try
            {
                await _next(httpContext);
            }
            finally
            {
                // Puts back the original stream once the pipeline is done, so the request no
                // longer points at the buffered copy.
                httpContext.Request.Body = originalRequestBody;
                var claims = httpContext.User.Claims;
                // Only non-GET requests carrying an Authorization header are logged, whatever the
                // response status.
                if (httpContext.Request.Method != "GET")
                {
                    if (httpContext.Request.Headers.Any(h => h.Key == "Authorization"))
                    {
                        // A missing SiteId claim becomes 0, because Convert.ToInt32 of a null
                        // string returns 0.
                        RequestLog requestLog = new RequestLog {
                            UserId = claims.FirstOrDefault(c => c.Type == "UserId")?.Value,
                            User = claims.FirstOrDefault(c => c.Type == "Username")?.Value,
                            SiteId = Convert.ToInt32(claims.FirstOrDefault(c => c.Type == "SiteId")?.Value),
                            Site = claims.FirstOrDefault(c => c.Type == "Site")?.Value,
                            Microservice = GetRequestMicroservice(httpContext.Request.Path.Value),
                            Path = httpContext.Request.Path.Value,
                            Method = httpContext.Request.Method,
                            Data = HidePasswords(requestBody),
                            Date = DateTime.Now,
                            Params = JsonConvert.SerializeObject(httpContext.Request.Query)
                        };

                        ctx.Add(requestLog);
                        try
                        {
                            await ctx.SaveChangesAsync();

                        }
                        catch (Exception e)
                        {
                            // The error is swallowed so that a failed save never replaces the
                            // response or an exception from the pipeline.
                            _logger.LogError(e, "The request log of {Path} was not saved", requestLog.Path);
                        }
                    }
                }
                
            }
        }

        private String GetRequestMicroservice(String url)
        {
            // Matches the first path segment case-sensitively: /auth/login gives Authentication,
            // but /Auth/login gives Unknown.
            switch (url.Split("/")[1])
            {

                case "auth":
                    return "Authentication";
                case "sites":
                    return "Sites";
                case "cashBoxs":
                    return "CashBoxs";
                case "NorvoRio":
                    return "NorvoRio";
                default:
                    return "Unknown";
            }
        }

        private String HidePasswords(String body)
        {
            try
            {
                // A primitive body such as 42 falls back to an empty JArray and is returned
                // unchanged, and a body that is not JSON is returned as it is.
                var json = JToken.Parse(body) as JContainer ?? new JArray();
                // Matches property names containing password in any letter case and at any depth,
                // so Password and newPassword are both masked.
                var passwords = json.Descendants().OfType<JProperty>().Where(p => p.Name.ToLower().Contains("password")).ToList();
                if (!passwords.Any())
                    return body;

                passwords.ForEach(p => p.Value = "*****");
                return json.ToString(Formatting.None);
            }
            catch (JsonReaderException)
            {
                return body;
            }
        }

        /// <summary>
        /// Copies the body into memory, reads it as text, then rewinds the copy and installs it as
        /// request.Body so later readers start at the beginning.
        /// </summary>
        private async Task<string> GetRequestBody(HttpRequest request)
        {
            var requestBodyStream = new MemoryStream();
            await request.Body.CopyToAsync(requestBodyStream);
            requestBodyStream.Seek(0, SeekOrigin.Begin);
            var requestBodyText = new StreamReader(requestBodyStream).ReadToEnd();
            requestBodyStream.Seek(0, SeekOrigin.Begin);
            request.Body = requestBodyStream;
            return requestBodyText;
        }
    }

}
