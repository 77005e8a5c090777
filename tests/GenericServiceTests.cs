/*
 * End-to-end tests that run the service as its own process under mono and call it over HTTP, plus
 * one in-process call and one log-file check. xUnit creates ServiceFixture once for the test class
 * through IClassFixture. The fixture seeds the items table, starts the process and waits until it
 * answers. All tests share that process and table, and Dispose kills the process. The GetData
 * helper builds the query string by hand and parses the JSON reply; KeyValue and Column pull
 * single fields out of it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using LANVIREN;
using MySqlConnector;
using Newtonsoft.Json.Linq;
using Xunit;

// Starts the built LANVIREN.exe from its output folder, as the README does, over a small table in the stand-in's database.
public class ServiceFixture : IDisposable
{
    public const string BaseAddress = "http://localhost:8085/GenericService/";
    public readonly string ExeFolder;
    private readonly Process m_Process;

    public ServiceFixture()
    {
        using (MySqlConnection connection = new MySqlConnection("Server=127.0.0.1;Port=3306;Database=lanviren;User ID=lanviren;Password=lanviren"))
        {
            connection.Open();
            // Recreating items gives every run the same four rows: ids 1 to 4, with prices 3, 5, 5
            // and 7. The ordering, grouping and paging assertions depend on these rows.
            new MySqlCommand("drop table if exists items; create table items (id int, name varchar(20), price int)", connection).ExecuteNonQuery();
            object[,] rows = { { 1, "apple", 3 }, { 2, "banana", 5 }, { 3, "cherry", 5 }, { 4, "date", 7 } };
            for (int row = 0; row < rows.GetLength(0); row++)
            {
                MySqlCommand insert = new MySqlCommand("insert into items values (@id, @name, @price)", connection);
                insert.Parameters.AddWithValue("@id", rows[row, 0]);
                insert.Parameters.AddWithValue("@name", rows[row, 1]);
                insert.Parameters.AddWithValue("@price", rows[row, 2]);
                insert.ExecuteNonQuery();
            }
        }

        DirectoryInfo testFolder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        // Goes four parent folders up from the test base directory to the folder holding src. It
        // reuses the name of the base directory's parent, so the exe is looked up under
        // src/bin/<that name>/net48.
        ExeFolder = Path.Combine(testFolder.Parent.Parent.Parent.Parent.FullName, "src", "bin", testFolder.Parent.Name, "net48");
        m_Process = Process.Start(new ProcessStartInfo("mono", "LANVIREN.exe") { WorkingDirectory = ExeFolder, UseShellExecute = false });
        // Tries up to 100 times, 200 ms apart (about 20 seconds), and stops at the first GET that
        // doesn't throw WebException; if none succeeds, the constructor still returns normally.
        for (int attempt = 0; attempt < 100; attempt++)
        {
            try
            {
                Call("GET", "GetData").Close();
                return;
            }
            catch (WebException)
            {
                Thread.Sleep(200);
            }
        }
    }

    public static HttpWebResponse Call(string method, string path)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(BaseAddress + path);
        request.Method = method;
        // GetResponse throws WebException both for a refused connection and for an error status
        // code; the startup loop relies on this.
        return (HttpWebResponse)request.GetResponse();
    }

    public void Dispose()
    {
        m_Process.Kill();
    }
}

public class GenericServiceTests : IClassFixture<ServiceFixture>
{
    private readonly ServiceFixture m_Service;

    public GenericServiceTests(ServiceFixture service)
    {
        m_Service = service;
    }

    private static JObject GetData(string strSelect, string strFrom, string strWhere, string strGroupBy, string strOrderBy, int minRowNumber, int maxRowNumber)
    {
        // Each value is escaped because strWhere and strOrderBy carry spaces and '>'; empty
        // strings are still sent as empty parameters.
        string path = "GetData?strSelect=" + Uri.EscapeDataString(strSelect) + "&strFrom=" + Uri.EscapeDataString(strFrom)
            + "&strWhere=" + Uri.EscapeDataString(strWhere) + "&strGroupBy=" + Uri.EscapeDataString(strGroupBy)
            + "&strOrderBy=" + Uri.EscapeDataString(strOrderBy) + "&minRowNumber=" + minRowNumber + "&maxRowNumber=" + maxRowNumber;
        using (HttpWebResponse response = ServiceFixture.Call("GET", path))
        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
        {
            return JObject.Parse(reader.ReadToEnd());
        }
    }

    private static string KeyValue(JObject reply, string key)
    {
        // KeyValue is an array of {key, key_value} objects; First throws when the key is absent,
        // which fails the test.
        return (string)reply["KeyValue"].First(pair => (string)pair["key"] == key)["key_value"];
    }

    private static int[] Column(JObject reply, string column)
    {
        // JsonDataTable arrives as a JSON string inside the reply, so it is parsed a second time
        // into an array of row objects.
        return JArray.Parse((string)reply["JsonDataTable"]).Select(row => (int)row[column]).ToArray();
    }

    [Fact]
    public void GetDataReturnsTheRowsInOrderAndGrouped()
    {
        JObject reply = GetData("id, name", "items", "id > 0", "", "id desc", 0, 0);

        Assert.Equal(0, (int)reply["ReturnCode"]);
        Assert.Equal("4 rows retrieved successfully.", (string)reply["Message"]);
        Assert.Equal("4", KeyValue(reply, "Number_Of_Rows_Retrieved"));
        Assert.Equal("Select id, name From items where id > 0 Order By id desc", KeyValue(reply, "Generated_Query"));
        Assert.Equal(new[] { 4, 3, 2, 1 }, Column(reply, "id"));

        // Grouping by price over 3, 5, 5, 7 yields the groups 3, 5 and 7, with counts 1, 2 and 1.
        JObject grouped = GetData("price, count(*) as n", "items", "id > 0", "price", "price", 0, 0);

        Assert.Equal(new[] { 3, 5, 7 }, Column(grouped, "price"));
        Assert.Equal(new[] { 1, 2, 1 }, Column(grouped, "n"));
    }

    [Fact]
    public void PagingGivesTheWindowOrTheRowsFromMinRowNumberOn()
    {
        // With ids ordered 1 to 4, min 2 and max 3 give ids 2 and 3. Max 1 is below min 3, so the
        // reply holds every row from the third on: ids 3 and 4.
        Assert.Equal(new[] { 2, 3 }, Column(GetData("id", "items", "id > 0", "", "id", 2, 3), "id"));
        Assert.Equal(new[] { 3, 4 }, Column(GetData("id", "items", "id > 0", "", "id", 3, 1), "id"));
    }

    [Fact]
    public void EmptySelectFromOrWhereIsInvalidData()
    {
        foreach (JObject reply in new[] { GetData("", "items", "id > 0", "", "", 0, 0), GetData("id", "", "id > 0", "", "", 0, 0), GetData("id", "items", "", "", "", 0, 0) })
        {
            Assert.Equal(5001, (int)reply["ReturnCode"]);
            Assert.Equal("Empty query.", (string)reply["Message"]);
        }
    }

    [Fact]
    public void QueryTheDatabaseRejectsIsAnErrorWithTheGeneratedQuery()
    {
        // A missing table makes the database reject the query, yet the reply must still report the
        // SQL that was built.
        JObject reply = GetData("id", "no_such_table", "id > 0", "", "", 0, 0);

        Assert.Equal(5000, (int)reply["ReturnCode"]);
        Assert.Equal("Select id From no_such_table where id > 0", KeyValue(reply, "Generated_Query"));
    }

    [Fact]
    public void CallOutsideAWebHostIsUnauthorized()
    {
        // The service object is created in-process, with no HTTP request around the call, and the
        // test expects UnauthorizedAccess.
        MLServiceRetObject reply = new GenericService().GetData("id", "items", "id > 0", null, null, 0, 0);

        Assert.Equal(APIReturnCode.UnauthorizedAccess, reply.ReturnCode);
    }

    [Fact]
    public void RepliesCarryCorsHeadersAndOptionsIsAnswered()
    {
        using (HttpWebResponse response = ServiceFixture.Call("GET", "GetData?strSelect=id&strFrom=items&strWhere=id%20%3E%200&minRowNumber=0&maxRowNumber=0"))
        {
            Assert.Equal("*", response.Headers["Access-Control-Allow-Origin"]);
        }

        // The path matches no operation, and the test still expects OPTIONS to come back 200 with
        // the CORS headers.
        using (HttpWebResponse response = ServiceFixture.Call("OPTIONS", "NoOperationHere"))
        {
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("*", response.Headers["Access-Control-Allow-Origin"]);
            Assert.Contains("OPTIONS", response.Headers["Access-Control-Allow-Methods"]);
        }
    }

    [Fact]
    public void TheLogHoldsTheGeneratedQuery()
    {
        // A fresh Guid makes the where clause unique, so finding it in the log shows that this
        // very call wrote it.
        string strWhere = "name not like '" + Guid.NewGuid() + "'";
        GetData("id", "items", strWhere, "", "", 0, 0);
        // The log file is named after the current UTC date in ddMMyyyy form and sits in mllogs
        // beside the exe.
        string logFile = Path.Combine(m_Service.ExeFolder, "mllogs", "LogFilePath" + DateTime.UtcNow.ToString("ddMMyyyy") + ".txt");

        // Polls up to 50 times, 100 ms apart, until the file exists and holds the clause, in case
        // the write lags the reply.
        for (int attempt = 0; attempt < 50 && (File.Exists(logFile) == false || File.ReadAllText(logFile).Contains(strWhere) == false); attempt++)
        {
            Thread.Sleep(100);
        }
        Assert.Contains("Select id From items where " + strWhere, File.ReadAllText(logFile));
    }
}
