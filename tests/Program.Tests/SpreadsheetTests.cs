/*
 * Tests the spreadsheet connector against a local HTTP listener. The constructor picks a free
 * loopback port, points the connector's web service URL there, and answers each request on a
 * background task with the current reply and status fields while recording the query string. Tests
 * change reply and status between calls, then read the recorded queries and the captured console
 * output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

public class SpreadsheetTests : IDisposable
{
    const string Rows = "[{\"name\":\"truck\",\"speed\":3},{\"name\":\"boat\",\"speed\":2}]";
    readonly HttpListener listener = new HttpListener();
    readonly List<string> queries = new List<string>();
    readonly StringWriter log = new StringWriter();
    readonly GoogleSpreadsheetConnector connector = new GoogleSpreadsheetConnector { password = "secret" };
    /// <summary>
    /// Reply body and status code for the next request. The test thread changes them between calls.
    /// </summary>
    string reply = Rows;
    int status = 200;

    /// A local web service on a free port of 127.0.0.1 that answers every request with the current reply.
    public SpreadsheetTests()
    {
        // Binding to port 0 lets the system pick a free port. The probe is stopped so that
        // HttpListener can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        connector.webServiceUrl = $"http://127.0.0.1:{port}/exec";
        Task.Run(() =>
        {
            try
            {
                // The loop ends when Dispose closes the listener: GetContext then throws and the
                // empty catch ends the task.
                while (true)
                {
                    var context = listener.GetContext();
                    // Locked because the list is written on this task while the test thread reads
                    // it.
                    lock (queries) queries.Add(context.Request.Url.Query);
                    byte[] body = Encoding.UTF8.GetBytes(reply);
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (Exception) { }
        });
        // The connector's error messages go to the console, so they are captured here for the
        // assertions.
        Console.SetOut(log);
    }

    public void Dispose() => listener.Close();

    [Fact]
    public void FetchesTheSheetsRowsFromTheWebService()
    {
        var rows = connector.GetSpreadsheetDataAsJson("vehicles", "sheet1");
        Assert.Equal(("truck", 2), ((string)rows[0]["name"], (int)rows[1]["speed"]));
        // The query holds the spreadsheet id, sheet name, password and action, in that order.
        Assert.Equal("?ssid=sheet1&sheet=vehicles&pass=secret&action=GetData", queries[0]);
        reply = "[{\"name\":\"größe\"}]";
        Assert.Equal(reply, connector.GetSpreadsheetData("sizes", "sheet2"));
        Assert.Equal("?ssid=sheet2&sheet=sizes&pass=secret&action=GetData", queries[1]);
    }

    [Fact]
    public void WrongPasswordAndUnparsableRepliesKeepThePreviousRows()
    {
        reply = "\"Incorrect Password.\"";
        // An incorrect-password reply gives null rows from the JSON call, while the raw call
        // returns the reply text unchanged.
        Assert.Null(connector.GetSpreadsheetDataAsJson("vehicles", "sheet1"));
        Assert.Equal(reply, connector.GetSpreadsheetData("vehicles", "sheet1"));
        Assert.Contains("Error: Connection error: Incorrect Password.", log.ToString());

        reply = Rows;
        var rows = connector.GetSpreadsheetDataAsJson("vehicles", "sheet1");
        reply = "\"Incorrect Password.\"";
        // Once rows have been read, a password error or an unparsable reply returns the very same
        // array again.
        Assert.Same(rows, connector.GetSpreadsheetDataAsJson("vehicles", "sheet1"));
        reply = "<html>Service unavailable";
        Assert.Same(rows, connector.GetSpreadsheetDataAsJson("vehicles", "sheet1"));
        Assert.Contains("Error: Data error: could not parse retrieved data as json.\n<html>Service unavailable", log.ToString());

        reply = "[]";
        Assert.Empty(connector.GetSpreadsheetDataAsJson("vehicles", "sheet1"));
        // Six requests have been made, one per call in this test so far.
        Assert.Equal(6, queries.Count);

        status = 500;
        // A 500 status throws instead of returning the earlier rows, and the next good reply is
        // read normally.
        Assert.Throws<WebException>(() => connector.GetSpreadsheetDataAsJson("vehicles", "sheet1"));
        (status, reply) = (200, Rows);
        Assert.Equal(2, connector.GetSpreadsheetDataAsJson("vehicles", "sheet1").Length);
    }
}
