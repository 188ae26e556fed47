/*
 * Request with no data; its type alone pairs it with GetSitesRequestHandler.
 */
using OilMill_CashBox_Backend.Core.Events;

namespace OilMill_CashBox_Backend.Sites.Domain.Requests
{
    public class GetSitesRequest : Request
    {
    }
}
