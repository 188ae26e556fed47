/*
 * Handles one request type derived from Request asynchronously, and is contravariant like the
 * event handler.
 */
using System.Threading.Tasks;
using OilMill_CashBox_Backend.Core.Events;

namespace OilMill_CashBox_Backend.Core.Bus
{
    public interface IRequestHandler<in TRequest> where TRequest : Request
    {
        Task Handle(TRequest request);
    }
}
