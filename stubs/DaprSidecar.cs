// Stand-in for the Dapr sidecar.
using Dapr.Client.Autogen.Grpc.v1;
using Google.Protobuf;

public static class DaprSidecar
{
    public static WebApplication Start(Dictionary<string, Dictionary<string, Dictionary<string, string>>> stores)
    {
        var app = WebApplication.Create(["--urls", "http://127.0.0.1:50001", "--Kestrel:EndpointDefaults:Protocols=Http2"]);
        app.MapPost("/dapr.proto.runtime.v1.Dapr/GetSecret", async context =>
        {
            var body = new MemoryStream();
            await context.Request.Body.CopyToAsync(body);
            var request = GetSecretRequest.Parser.ParseFrom(body.ToArray()[5..]);
            // An unknown store or key throws here, where the real sidecar returns a gRPC error
            // status.
            var message = new GetSecretResponse { Data = { stores[request.StoreName][request.Key] } }.ToByteArray();
            byte[] frame = [0, .. BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(message.Length)), .. message];
            context.Response.ContentType = "application/grpc";
            context.Response.AppendTrailer("grpc-status", "0");
            await context.Response.Body.WriteAsync(frame);
        });
        app.Start();
        return app;
    }
}
