/*
 * One logged gateway request: the caller identity taken from token claims, the target
 * microservice, path, method, query, masked body and time.
 */
using System;

namespace OilMill_CashBox_Backend.Gateway.Logging
{
    public class RequestLog
    {
        public int Id { get; set; }
        public string User { get; set; }
        public string UserId { get;set; }
        public string Site { get; set; }
        public int SiteId { get; set; }
        public string Microservice { get; set; }
        public string Path { get; set; }
        public string Method { get; set; }
        public string Params { get; set; }
        /// <summary>
        /// Request body with password-named properties masked.
        /// </summary>
        public string Data { get; set; }
        public DateTime Date { get; set; }
    }
}
