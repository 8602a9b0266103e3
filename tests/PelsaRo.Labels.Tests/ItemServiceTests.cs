/*
 * Runs ItemService against a local HttpListener. The listener records each request and answers it
 * with whatever the callback passed to Serve gives for that request's page number. One test serves
 * a total of three items at two per page. It expects both pages to be fetched and joined in order,
 * with the path, page size and both auth headers on every request. The other answers 401 and
 * expects a SimpleHttpResponseException that carries the status and the body.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PelsaRo.Labels;
using Xunit;

namespace PelsaRo.Labels.Tests;

public class ItemServiceTests : IDisposable
{
    private readonly HttpListener _listener = new HttpListener();
    private readonly string _baseUrl;
    private readonly List<HttpListenerRequest> _requests = new List<HttpListenerRequest>();

    public ItemServiceTests()
    {
        // Starting a TcpListener on port 0 lets the system pick a free loopback port. It is
        // stopped at once so the HttpListener can bind to that same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _baseUrl = $"http://127.0.0.1:{port}";
        _listener.Prefixes.Add(_baseUrl + "/");
        _listener.Start();
    }

    public void Dispose()
    {
        // Closing the listener makes the pending GetContextAsync throw. The catch in Serve then
        // ends the background loop.
        _listener.Close();
    }

    /// <summary>
    /// Answers each request with the status and body that respond gives for its page.
    /// </summary>
    private void Serve(Func<string, (int Status, string Body)> respond)
    {
        // This task is not awaited, so the loop answers requests one at a time in the background
        // while the test awaits ItemService.
        Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                // The lock is needed because requests are added on the background thread, while
                // the test thread reads the list.
                lock (_requests) _requests.Add(context.Request);
                // The page value is null when the query has no page. In the first test, any page
                // other than "1", null included, gets the second page's body.
                var (status, body) = respond(context.Request.QueryString["page"]);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        });
    }

    [Fact]
    public async Task GetAllItemsAsync_FetchesAndJoinsEveryPage_WithAuthHeaders()
    {
        Serve(page => (200, page == "1"
            ? "{\"data\":[{\"Name\":\"Cola\",\"Type\":\"Inventory\"},{\"Name\":\"Gift wrap\",\"Type\":\"Service\"}]," +
              "\"PagingData\":{\"Count\":2,\"Limit\":2,\"Page\":1,\"Total\":3}}"
            : "{\"data\":[{\"Name\":\"Bag\",\"Type\":\"Non-Inventory\"}]," +
              "\"PagingData\":{\"Count\":1,\"Limit\":2,\"Page\":2,\"Total\":3}}"));

        // The argument 2 is the page size that appears as pageSize in each request. With Total 3,
        // that needs pages 1 and 2.
        List<ArItemDto> items = await new ItemService(_baseUrl, "token-1", "org-1").GetAllItemsAsync(2);

        Assert.Equal(new[] { "Cola", "Gift wrap", "Bag" }, items.ConvertAll(i => i.Name));
        // Exactly two requests are expected: three items at two per page need two pages and no
        // more.
        Assert.Equal(2, _requests.Count);
        foreach (var request in _requests)
        {
            Assert.Equal("/api/TerminalSync/items", request.Url.AbsolutePath);
            Assert.Equal("2", request.QueryString["pageSize"]);
            Assert.Equal("token-1", request.Headers["AuthToken"]);
            Assert.Equal("org-1", request.Headers["x-organizationId"]);
        }
        // This checks that the Type text read for the second item comes back unchanged after being
        // set and read through RegisterItem.TypeString.
        Assert.Equal("Service", new RegisterItem() { TypeString = items[1].Type }.TypeString);
    }

    [Fact]
    public async Task GetAllItemsAsync_NonSuccessStatus_ThrowsWithStatusAndBody()
    {
        // Every request gets 401, so the first page already fails.
        Serve(page => (401, "token not known"));

        var ex = await Assert.ThrowsAsync<ItemService.SimpleHttpResponseException>(
            () => new ItemService(_baseUrl, "made-up", "org-1").GetAllItemsAsync(2));

        Assert.Equal(HttpStatusCode.Unauthorized, ex.StatusCode);
        // The response body becomes the exception's Message.
        Assert.Equal("token not known", ex.Message);
    }
}
