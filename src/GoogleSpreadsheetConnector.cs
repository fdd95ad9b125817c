/*
 * Fetches one worksheet of a spreadsheet from a web service, blocking the calling thread until the
 * whole HTTP response is read. Both public getters store the ids in fields, run Connect, and then
 * return one result field: the raw text or the rows parsed as a JSON array. Connect guards the
 * fetch with the updating flag. GetData builds the query, sends the request, checks for the
 * password error, parses the reply, and clears the flag on each path it returns from normally.
 * Results live in fields, so a failed parse or an early return hands back what an earlier call
 * left there.
 */
using UnityEngine;

using System;
using System.Net;
using System.IO;
using System.Text;
using LitJson;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

// This class is in charge for interacting with the configuration spreadsheet online.
// It includes methods for requesting data
public class GoogleSpreadsheetConnector
{
    //url for the web app containing all of the methods for interacting with the data sheet
    public string webServiceUrl = "https://script.google.com/macros/s/YOUR_SCRIPT_ID/exec";

    //Spreadsheet to pull data from
    public string spreadsheetId;
    public string password = "YOUR_PASSWORD"; //password to use with the web service app
    public string worksheetName;

    public float maxWaitTime = 30f; //time to wait before diagnosing a time-out

    private bool debugMode;
  
    /// <summary>
    /// Set at each step of GetData and logged on the error paths.
    /// </summary>
    private string currentStatus; //For use in debug to track the web services current state
    private JsonData[] ssObjects;  //Rows of the spreadsheet
    /// <summary>
    /// Set by Connect and cleared by GetData on every normal return, and by Connect when GetData
    /// throws. While it is true, Connect returns without fetching.
    /// </summary>
    private bool updating; //True if we're currently retrieving data

    //strings used when talking to google web services 
    private string response; //holds the response from the web services

    /// <summary>
    /// Returns the raw text even on a password error, because response is stored before that check
    /// runs.
    /// </summary>
    public string GetSpreadsheetData(string worksheetName, string spreadsheetId)
    {
        this.worksheetName = worksheetName;
        this.spreadsheetId = spreadsheetId;
        Connect();
        return response;
    }



    /// <summary>
    /// Returns null until a parse has succeeded. After a password error or a failed parse it still
    /// returns the rows of the previous successful fetch.
    /// </summary>
    public JsonData[] GetSpreadsheetDataAsJson(string worksheetName, string spreadsheetId)
    {
        this.worksheetName = worksheetName;
        this.spreadsheetId = spreadsheetId;
        Connect();
        return ssObjects;
    }

    /// <summary>
    /// Connect
    /// Use this method to initiate getting data from Google Sheets
    /// The data will be placed in the SSObjects object.
    /// </summary>
    private void Connect()
    {
        //Do not communicate with web services if we are still waiting for a response
        if (updating == true) return;

        //Set this flag to prevent us from accessing the web service while waiting for a response
        updating = true;

        // GetData runs synchronously on this thread, so the getters can read the result fields
        // right after Connect returns. When the request throws (a timeout, an HTTP error, a lost
        // network), the flag is cleared here, so that later fetches still run.
        try
        {
            GetData();
        }
        catch
        {
            updating = false;
            throw;
        }
        
    }


    /// GetData is called when told to by the Connect method
    /// This method will connect to the web service and retrieve the data from the spreadsheet
    /// it will put the data into the SSObject game object array, which can be retrieved in the object that
    /// called this object.
    private void GetData()
    {

        // ServicePointManager's callback is process-wide, so this assignment also applies to other
        // HttpWebRequest connections in the app, not just this one.
        ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
        //Set up the url with the necessary parameters, this will connect to the web service
        string url = webServiceUrl + "?ssid=" + spreadsheetId +
            "&sheet=" + worksheetName +
            "&pass=" + password +
            "&action=" + "GetData";
        

        // The logged URL leaves out the pass and action parameters.
        Debug.LogFormat("Retrieving data for url={0}", webServiceUrl + "?ssid=" + spreadsheetId + "&sheet=" + worksheetName);

        HttpWebRequest SecurityReq = (HttpWebRequest)WebRequest.Create(url);

        // With KeepAlive off, the connection closes after this request instead of being pooled.
        SecurityReq.KeepAlive = false;
        //get the response from Google web services
        HttpWebResponse objResponse = (HttpWebResponse)SecurityReq.GetResponse();

        //create a stream reader that will read the JSON response from the webservices
        using (Stream stream = objResponse.GetResponseStream())
        {
            // Decodes the body as UTF-8. ReadToEnd blocks until the service has sent everything.
            StreamReader sr = new StreamReader(stream, System.Text.Encoding.UTF8);
            response = sr.ReadToEnd();
        }

        currentStatus = "Connection stablished, parsing data...";
        // The service signals a wrong password with a JSON-encoded string, so the comparison
        // includes the quote characters. In that case ssObjects is left unchanged.
        if (response == "\"Incorrect Password.\"")
        {
            currentStatus = "Connection error: Incorrect Password.";
            Debug.LogError(currentStatus);
            updating = false;
            return;
        }
        
        // Parsing expects a top-level JSON array with one element per row. Any other shape, or
        // malformed text, goes to the catch, which logs the raw response.
        try
        {
            //Convert the JSON response to an SSObject array
            ssObjects = JsonMapper.ToObject<JsonData[]>(response, false);
        }
        catch
        {
            currentStatus = "Data error: could not parse retrieved data as json.";
            Debug.LogError(currentStatus);
            Debug.LogFormat("{0}", response);
            updating = false;
            return;
        }
        
        currentStatus = "Data Successfully Retrieved!";
        updating = false;

    }

    /// <summary>
    /// Rejects at once on a host name mismatch or a missing certificate, and accepts when there are
    /// no policy errors. For other errors it needs a non-empty chain and accepts only if every
    /// status is NoError or RevocationStatusUnknown. A chain whose only status is
    /// RevocationStatusUnknown returns true, while UntrustedRoot returns false.
    /// </summary>
    public bool MyRemoteCertificateValidationCallback(System.Object sender,
        X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        bool isOk = true;
        if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None)
            return false;
        // If there are errors in the certificate chain, look at each error to determine the cause.
        if (sslPolicyErrors != SslPolicyErrors.None)
        {
            if (chain == null || chain.ChainStatus == null || chain.ChainStatus.Length == 0)
                return false;
            for (int i = 0; i < chain.ChainStatus.Length; i++)
            {
                X509ChainStatusFlags status = chain.ChainStatus[i].Status;
                if (status != X509ChainStatusFlags.NoError && status != X509ChainStatusFlags.RevocationStatusUnknown)
                {
                    isOk = false;
                    break;
                }
            }
        }
        return isOk;
    }
}
