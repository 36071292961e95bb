/*
 * Tests the analytics manager against a local HTTP server. Each test gives the manager its own
 * temporary data folder, a config.xml that points its APIUrl at a free loopback port, and
 * sometimes a report that an earlier run left in Analytics_Temp. The tests step frames with
 * Player.Frame and poll the folders until a report moves between Analytics_Temp, Analytics and
 * Analytics_Archives, or until the server holds a copy. Further checks cover what quitting writes
 * to Analytics_Temp and how a report's value is derived from its action name.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Analytics;
using UnityEngine;
using Xunit;

public class AnalyticsTests : IDisposable
{
    static int hours;   // reportMap is static: each test takes its own past hour
    /// <summary>
    /// A new folder for each test instance; Dispose deletes it.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "analytics-" + Guid.NewGuid().ToString("N"));
    readonly int port = FreePort();
    HttpListener server;

    // Not one with "409" in it: AnalyticsManager takes any error naming 409 as "already sent".
    static int FreePort()
    {
        int p;
        do
        {
            // Port 0 lets the system pick an unused port. The listener is stopped at once, which
            // leaves the port for the server to bind.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
        } while (p.ToString().Contains("409"));
        return p;
    }

    string Folder(string name) => Path.Combine(dir, name);
    string Served => Path.Combine(dir, "server");

    void StartManager(bool force)
    {
        Player.Reset();
        Application.dataPath = dir;
        Directory.CreateDirectory(dir);
        // The machine and app values reappear in the uploaded file's name, as m1_test_….
        File.WriteAllText(Folder("config.xml"), "<config><app>test</app><machine>m1</machine><APIUrl>http://127.0.0.1:" + port + "/</APIUrl></config>");
        new GameObject("analytics").AddComponent<AnalyticsManager>().forceReport = force;
    }

    // A previous run's quit output (generateTempXml) for a fresh past hour.
    DateTime LeaveTempHour()
    {
        // The first call gives 2001-01-01 01:00 and the file 2001-01-01-01-00.xml. The report's
        // value 3 is the average of its two elements, 2 and 4.
        DateTime hour = new DateTime(2001, 1, 1).AddHours(++hours);
        Directory.CreateDirectory(Folder("Analytics_Temp"));
        File.WriteAllText(Path.Combine(Folder("Analytics_Temp"), ReportName(hour)),
            "<report timestamp_from=\"" + hour.ToString("yyyy-MM-dd HH:mm:ss") + "\" timestamp_to=\"" + hour.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss") +
            "\" machine_id=\"m1\" app_id=\"test\"><data><action>Up_AVG_time</action><attribute>n/a</attribute><value>3</value><length>2</length>" +
            "<valueElements><value>2</value><value>4</value></valueElements></data></report>");
        return hour;
    }

    static string ReportName(DateTime hour) => hour.ToString("yyyy-MM-dd-HH-mm") + ".xml";

    static void FramesUntil(Func<bool> done)
    {
        // At most 500 frames with a 10 ms pause between them, so uploads on other threads can
        // finish. Nothing fails here on timeout; the asserts that follow do.
        for (int i = 0; i < 500 && !done(); i++)
        {
            Player.Frame();
            Thread.Sleep(10);
        }
    }

    public void Dispose()
    {
        server?.Close();
        Player.Reset();
        try { Directory.Delete(dir, true); } catch (IOException) { }
    }

    [Fact]
    public void EarlierHourIsMergedSavedUploadedAndArchived()
    {
        server = AnalyticsServer.Server.Start(port, Served);
        DateTime hour = LeaveTempHour();
        StartManager(true);
        string archived = Path.Combine(Folder("Analytics_Archives"), ReportName(hour));
        FramesUntil(() => File.Exists(archived));

        Assert.Empty(Directory.GetFiles(Folder("Analytics_Temp")));
        Assert.Contains("<action>Up_AVG_time</action><attribute>n/a</attribute><value>3</value>", File.ReadAllText(archived));
        Assert.False(File.Exists(Path.Combine(Folder("Analytics"), ReportName(hour))));
        // The server names the file with seconds included, and its content must equal the archived
        // report byte for byte.
        Assert.Equal(File.ReadAllText(archived), File.ReadAllText(Path.Combine(Served, "m1_test_" + hour.ToString("yyyy-MM-dd-HH-mm-ss") + ".xml")));
    }

    [Fact]
    public void ReportSentAgainIsAnswered409AndArchived()
    {
        server = AnalyticsServer.Server.Start(port, Served);
        DateTime hour = LeaveTempHour();
        StartManager(true);
        string archived = Path.Combine(Folder("Analytics_Archives"), ReportName(hour));
        FramesUntil(() => File.Exists(archived));
        // Putting the archived report back in Analytics makes the second run send it again. The
        // server already holds it, so it answers 409, and the report is archived without a second
        // copy.
        File.Move(archived, Path.Combine(Folder("Analytics"), ReportName(hour)));

        StartManager(false);
        FramesUntil(() => File.Exists(archived));

        Assert.True(File.Exists(archived));
        Assert.Single(Directory.GetFiles(Served));
        Assert.Contains("report already present on server", File.ReadAllText(Folder("output_log.txt")));
    }

    [Fact]
    public void WithNoServerTheReportStaysInAnalytics()
    {
        DateTime hour = LeaveTempHour();
        StartManager(true);
        Player.Frame();   // Start; the report is saved and its upload begins
        string log = Folder("output_log.txt");
        // The log length after the first frame is the baseline, so the wait ends at the next line
        // written.
        long logged = new FileInfo(log).Length;
        FramesUntil(() => new FileInfo(log).Length > logged);   // the failure is logged

        Assert.True(File.Exists(Path.Combine(Folder("Analytics"), ReportName(hour))));
        Assert.Empty(Directory.GetFiles(Folder("Analytics_Archives")));
    }

    [Fact]
    public void AnHourThatCouldNotBeSavedGoesToTempOnQuit()
    {
        DateTime hour = LeaveTempHour();
        StartManager(true);
        // With Analytics gone, saving the merged hour fails and it stays pending.
        Directory.Delete(Folder("Analytics"));   // the save fails
        Player.Frame();
        Player.Quit();

        Assert.Contains("<value>3</value><length>2</length>", File.ReadAllText(Path.Combine(Folder("Analytics_Temp"), ReportName(hour))));

        StartManager(true);   // the next run merges it back and saves it
        Player.Frame();
        Player.Quit();
        Assert.True(File.Exists(Path.Combine(Folder("Analytics"), ReportName(hour))));
    }

    [Fact]
    public void QuitWritesOpenHoursToTempWithRawValues()
    {
        StartManager(false);
        Player.Frame();
        AnalyticsManager.addInteraction("Quit_AVG_time", 2);
        AnalyticsManager.addInteraction("Quit_AVG_time", 5);
        AnalyticsManager.addInteraction("QuitTap", 7);
        Player.Quit();

        string temp = string.Concat(Directory.GetFiles(Folder("Analytics_Temp")).Select(File.ReadAllText));
        // The two Quit_AVG_time values, 2 and 5, average to 3.5. QuitTap has no marker, so it
        // counts one call and keeps none of its values.
        Assert.Contains("<action>Quit_AVG_time</action><attribute>n/a</attribute><value>3.5</value><length>2</length><valueElements><value>2</value><value>5</value></valueElements>", temp);
        Assert.Contains("<action>QuitTap</action><attribute>n/a</attribute><value>1</value><length>1</length><valueElements></valueElements>", temp);
    }

    [Fact]
    public void ReportDataRules()
    {
        double Value(string action, params float[] values)
        {
            var data = AnalyticsReportData.createReportData(action);
            foreach (float v in values)
                data.addValue(v);
            return data.value;
        }
        Assert.Equal(3, Value("_AVG_x", 2, 4, 9));    // marker at position 0: a count
        Assert.Equal(3, Value("_SUM_x", 2, 4, 9));
        Assert.Equal(2, Value("tap", 7, 8));          // a count ignores its values
        // A marker after the start aggregates the values: (2 + 4 + 9) / 3 = 5, and 2 + 4 + 9 = 15.
        Assert.Equal(5, Value("a_AVG_x", 2, 4, 9));
        Assert.Equal(15, Value("a_SUM_x", 2, 4, 9));
    }
}
