using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace OilMill_CashBox_Backend.Gateway.Logging

{
    public class RequestLoggingMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly IConfiguration _configuration;
        private readonly GatewayContext _ctx;
        public RequestLoggingMiddleware(RequestDelegate next, GatewayContext ctx)
        {
            _next = next;
            _ctx = ctx;
        }


        public async Task Invoke(HttpContext httpContext)
        {
            Stream originalRequestBody = httpContext.Request.Body;
            String requestBody = await GetRequestBody(httpContext.Request);

            try
            {
                await _next(httpContext);
            }
            finally
            {
                httpContext.Request.Body = originalRequestBody;
                var claims = httpContext.User.Claims;
                if (httpContext.Request.Method != "GET")
                {
                    if (httpContext.Request.Headers.Any(h => h.Key == "Authorization"))
                    {
                        StreamReader re = new StreamReader(httpContext.Request.Body, Encoding.UTF8);
                        RequestLog requestLog = new RequestLog {
                            UserId = claims.First(c => c.Type == "UserId").Value,
                            User = claims.First(c => c.Type == "Username").Value,
                            SiteId = Convert.ToInt32(claims.First(c => c.Type == "SiteId").Value),
                            Site = claims.First(c => c.Type == "Site").Value,
                            Microservice = GetRequestMicroservice(httpContext.Request.Path.Value),
                            Path = httpContext.Request.Path.Value,
                            Method = httpContext.Request.Method,
                            Data = requestBody,
                            Date = DateTime.Now,
                            Params = JsonConvert.SerializeObject(httpContext.Request.Query)
                        };

                        _ctx.Add(requestLog);
                        try
                        {
                            await _ctx.SaveChangesAsync();

                        }
                        catch (Exception e)
                        {
                            
                        }
                    }
                }
                
            }
        }

        private String GetRequestMicroservice(String url)
        {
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
