/*
 * Checks three library helpers on their own: Models reading a CSV line and writing it back, MyJson
 * giving null or an empty list on malformed JSON, and HttpRequestHelper giving an empty string
 * when its post fails.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Config;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void ModelsLineRoundTrips()
    {
        Models m = new Models();
        // The first field, decimal 4609, becomes mid 0x1201.
        Assert.True(m.parse("4609,U6-200D286,f103_10,2384991,1400,286".Split(',')));
        Assert.Equal(0x1201u, m.mid);
        Assert.True(m.check_jobs((ulong)enum_mfun.F_NFC_D4i));
        Models n = new Models();
        Assert.True(n.parse(m.getstring().Split(',')));
        Assert.Equal(m.getstring(), n.getstring());
        // A line with only two fields fails, and so does one whose first field is not a number.
        Assert.False(new Models().parse("4609,U6".Split(',')));
        Assert.False(new Models().parse("x,U6,f,1,2,3".Split(',')));
    }

    [Fact]
    public void JsonGivesNullOrEmptyOnBadInput()
    {
        Assert.Null(MyJson.JsonToObject("{not json", new ICSRet()));
        Assert.Empty(MyJson.JsonToList<Models>("[{\"mid\":"));
        ICSRet r = (ICSRet)MyJson.JsonToObject(MyJson.ObjectToJson(new ICSRet { ms = "[1]" }), new ICSRet());
        Assert.Equal("[1]", r.ms);
        List<Models> l = MyJson.JsonToList<Models>("[{\"mid\":7,\"mname\":\"a\"}]");
        Assert.Equal(7u, l[0].mid);
    }

    [Fact]
    public void PostGivesEmptyWhenNothingListens()
    {
        // Port 0 lets the system pick a free port; stopping the listener again leaves nothing
        // listening on it for the post.
        TcpListener t = new TcpListener(IPAddress.Loopback, 0);
        t.Start();
        int port = ((IPEndPoint)t.LocalEndpoint).Port;
        t.Stop();
        Assert.Equal(string.Empty, HttpRequestHelper.HttpPostRequest("http://127.0.0.1:" + port + "/x", "{}"));
    }
}
