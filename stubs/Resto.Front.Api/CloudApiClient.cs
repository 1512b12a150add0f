// Stand-in for the front's cloud client: each call goes as JSON to the in-process stand-in of the
// transport payment middleware (TransportMiddleware.cs) and its JSON reply is read back.
using System;
using Newtonsoft.Json;
using Resto.Front.Api.StandIn;

namespace Resto.Front.Api.CloudApi.Client
{
    public class CloudApiClient
    {
        public TResponse Call<TRequest, TResponse>(string route, TRequest request)
        {
            var middleware = TransportMiddleware.Current ?? throw new InvalidOperationException("The cloud is not reachable.");
            var reply = middleware.Handle(route, JsonConvert.SerializeObject(request));
            return JsonConvert.DeserializeObject<TResponse>(reply);
        }
    }
}
