/*
 * Counts interactions in a static map keyed by local time cut to the hour, then by action, and
 * moves finished hours through folders on disk. A loop runs every 60 seconds. At the top of an
 * hour, or when forced, it drops hours already written, snapshots the map and writes each closed
 * hour as XML into the analytics folder. Once nextUploadTime passes, each XML file there is posted
 * to the configured URL and moved to the archive folder, stopping at the first failure. On quit
 * every remaining hour, the open one included, goes to the temp folder, which the next Awake reads
 * back and deletes.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Analytics;

public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Default ids written into every report header; loadAppConfig replaces them from the app and
    /// machine elements of the config file.
    /// </summary>
    public static string computerID = "113";
    public static string appID = "APP_ID_PLACEHOLDER";

    public string ANALYTICS_FOLDER = "Analytics";
    public string ARCHIVES_FOLDER = "Analytics_Archives";
    public string TEMP_FOLDER = "Analytics_Temp";
    /// <summary>
    /// Left empty, sendReports posts nothing but still moves nextUploadTime to the next hour;
    /// loadAppConfig fills it from the APIUrl element.
    /// </summary>
    public string ANALYTICS_API_URL = string.Empty;
    public string LOG_ARCHIVE_FOLDER = "Logs";
    /// <summary>
    /// Appended to Application.dataPath by plain string joining, not Path.Combine, so it keeps its
    /// leading slash.
    /// </summary>
    public string configPath = "/config.xml";

    public static int loopCounter = 0;

    public static int reportSent = 0;
    public static int reportFailed = 0;

    public int maxNumAttempts = 5;
    public int minutesBetweenAttempts = 10;

    /// <summary>
    /// Hour start, e.g. 14:00 for any call from 14:00:00 to 14:59:59, mapped to action name, mapped
    /// to its data. It is static so addInteraction can be called without an instance.
    /// </summary>
    private static Dictionary<DateTime, Dictionary<string, AnalyticsReportData>> reportMap = new Dictionary<System.DateTime, Dictionary<string, AnalyticsReportData>>();
    /// <summary>
    /// Hours written by saveReports. cleanSentReports removes them from reportMap on the next
    /// top-of-hour pass, forced pass or quit, so they are neither written again nor put into the
    /// temp folder.
    /// </summary>
    private static List<DateTime> savedReportKeys = new List<System.DateTime>();

    public bool forceReport = false;

    /// <summary>
    /// Set to now in Start so the first loop tick uploads at once; sendReports moves it to the next
    /// hour or to a retry time.
    /// </summary>
    private DateTime nextUploadTime;
    /// <summary>
    /// Consecutive failed uploads, reset to zero by any successful one.
    /// </summary>
    private int numAttempts = 0;

    /// <summary>
    /// Folders come first: loadPreviousReports lists the temp folder outside its try block, and the
    /// other folders are written into later.
    /// </summary>
    void Awake()
    {
        createFolder(ANALYTICS_FOLDER);
        createFolder(ARCHIVES_FOLDER);
        createFolder(TEMP_FOLDER);
        createFolder(LOG_ARCHIVE_FOLDER);
        loadPreviousReports();
        loadAppConfig();
    }

    void Start()
    {
        nextUploadTime = System.DateTime.Now;
        // Runs loop now and every 60 seconds after that; the method is found by name, so renaming
        // loop stops the schedule.
        InvokeRepeating("loop", 0, 60);
        Debug.Log("[" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] Analytics manager started");
    }

    void OnApplicationQuit()
    {
        archiveLogs();
        // Sent hours are dropped before save, so only unsent hours, including the current open
        // one, reach the temp folder.
        cleanSentReports();
        save();
    }

    private void loop()
    {
        // Passes on any tick in the first minute of an hour; e.g. a tick at 15:00:20 makes the
        // 14:00 hour eligible for saving.
        if (System.DateTime.Now.Minute == 0 || forceReport == true)
        {
            // Hours written on the previous pass are dropped first so they are not written again.
            cleanSentReports();
            // A shallow snapshot: saveReports walks this copy while addInteraction may still add
            // hour keys to reportMap; the inner per-hour dictionaries are shared.
            reportMapCopy = new Dictionary<DateTime, Dictionary<string, AnalyticsReportData>>(reportMap);
            // saveReports contains no yield, so it is an ordinary method that does all its writing
            // inside this StartCoroutine call and returns null.
            StopCoroutine("saveReports");
            StartCoroutine("saveReports");

            forceReport = false;
        }

        // The upload check is separate from the save step, so files left from earlier runs are
        // sent even between top-of-hour passes.
        if (System.DateTime.Now >= nextUploadTime)
        {
            StopCoroutine("sendReports");
            StartCoroutine("sendReports");
        }

        loopCounter++;
    }

    private void cleanSentReports()
    {
        if (savedReportKeys.Count > 0)
        {
            foreach (DateTime key in savedReportKeys)
            {
                reportMap.Remove(key);
            }
            savedReportKeys.Clear();
        }
    }

    /// <summary>
    /// Copies output_log.txt from the data folder into the log archive under a name stamped to the
    /// second; File.Copy does not overwrite, so a second copy within the same second throws and is
    /// only logged.
    /// </summary>
    private void archiveLogs()
    {
        string logPath = System.IO.Path.Combine(Application.dataPath, "output_log.txt");
        string archiveFilePath = System.IO.Path.Combine(Application.dataPath, LOG_ARCHIVE_FOLDER);
        archiveFilePath = System.IO.Path.Combine(archiveFilePath, "log_" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".txt");
        try
        {
            if (System.IO.File.Exists(logPath))
                System.IO.File.Copy(logPath, archiveFilePath);
        }
        catch (System.Exception ex)
        {
            Debug.Log("could not archive log:");
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Writes each closed hour, keyed earlier than the current hour start, to the analytics folder;
    /// e.g. at 15:00:20 the cut-off is 15:00, so 14:00 is written and 15:00 waits.
    /// </summary>
    IEnumerator saveReports()
    {
        DateTime now = System.DateTime.Now.Date;   //current time up to the hour

        now = now.AddHours(System.DateTime.Now.Hour);

        foreach (KeyValuePair<DateTime, Dictionary<string, AnalyticsReportData>> entry in reportMapCopy)
        {
            if (entry.Key >= now)
                continue;

            string xml = generateXml(entry.Key, entry.Value);
            // An hour that could not be written stays in reportMap, to be saved again or kept on quit.
            if (saveReport(entry.Key, ANALYTICS_FOLDER, xml))
                savedReportKeys.Add(entry.Key);
        }
        return null;
    }

    /// <summary>
    /// Sets the next try to the next hour start before anything else, e.g. 14:37 gives 15:00, then
    /// posts each XML file in the analytics folder in the order GetFiles returns them.
    /// </summary>
    IEnumerator sendReports()
    {
        DateTime now = System.DateTime.Now.Date;   //current time up to the hour
        nextUploadTime = now.AddHours(System.DateTime.Now.Hour + 1);

        if (ANALYTICS_API_URL != string.Empty)
        {
            string path = System.IO.Path.Combine(Application.dataPath, ANALYTICS_FOLDER);
            string[] files = System.IO.Directory.GetFiles(path, "*.xml");
            for (int i = 0; i < files.Length; i++)
            {
                bool sent = false;

                string filePath = files[i];
                string reportXml = System.IO.File.ReadAllText(files[i]);

                WWWForm form = new WWWForm();
                // The form carries the api_key field and the whole report text as inline_xml.
                form.AddField("api_key", "YOUR_API_KEY");
                form.AddField("inline_xml", reportXml);

                WWW w = new WWW(ANALYTICS_API_URL, form);
                // Suspends the coroutine until the request finishes; w.error is then set when it
                // failed.
                yield return w;

                if (!string.IsNullOrEmpty(w.error))
                {
                    // An error text containing 409 is treated as already uploaded, so the file is
                    // archived rather than retried.
                    if (w.error.IndexOf("409") > -1) {
                        Debug.LogWarning("report already present on server");
                        sent = true;
                    } else {
                        Debug.LogError(w.error);

                        sent = false;
                    }
                }
                else
                    sent = true;

                if (sent)
                {
                    successfullUpload(filePath);
                    numAttempts = 0;
                    Debug.Log("report sent");
                }
                else
                {
                    // With maxNumAttempts 5, failures one to five each set a retry
                    // minutesBetweenAttempts from now, while the sixth and later keep the
                    // next-hour time; only a success resets the count.
                    numAttempts++;
                    if (numAttempts > maxNumAttempts)
                        Debug.LogWarning(maxNumAttempts.ToString() + " attempts reached, abort sending reports for this hour");
                    else
                        nextUploadTime = System.DateTime.Now.AddMinutes(minutesBetweenAttempts);

                    // Files after the failed one wait for the next pass.
                    break;
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Moves a sent file into the archive folder under the same name. If the move fails, e.g. a
    /// file of that name is already archived, the report stays in the analytics folder and is
    /// posted again on the next pass.
    /// </summary>
    private void successfullUpload(string filePath)
    {
        string fileName = System.IO.Path.GetFileName(filePath);
        string newPath = System.IO.Path.Combine(Application.dataPath, ARCHIVES_FOLDER);
        newPath = System.IO.Path.Combine(newPath, fileName);    //dataPath/Analytics_Archives/file.xml

        try
        {
            System.IO.File.Move(filePath, newPath);
        }
        catch (System.Exception ex)
        {
            Debug.Log("Could not move report to archive folder:");
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Builds the upload form of one hour: the header spans from the hour start to one hour later,
    /// e.g. 14:00:00 to 15:00:00, and each action gives one data element with attribute fixed to
    /// n/a.
    /// </summary>
    private string generateXml(DateTime reportTime, Dictionary<string, AnalyticsReportData> report)
    {
        string xml = "<report timestamp_from=\"" + reportTime.ToString("yyyy-MM-dd HH:mm:ss") +
                "\" timestamp_to=\"" + reportTime.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss") +
                "\" machine_id=\"" + computerID + "\" app_id=\"" + appID + "\">";

        foreach (KeyValuePair<string, AnalyticsReportData> entry in report)
        {
            xml += "<data>";
            xml += "<action>" + entry.Value.action + "</action>";
            xml += "<attribute>n/a</attribute>";
            xml += "<value>" + entry.Value.value + "</value>";
            xml += "</data>";
        }

        xml += "</report>";
        return xml;
    }

    /// <summary>
    /// Same as generateXml plus length and the valueElements list, which loadPreviousReports needs
    /// to rebuild each entry with init.
    /// </summary>
    private string generateTempXml(DateTime reportTime, Dictionary<string, AnalyticsReportData> report)
    {
        string xml = "<report timestamp_from=\"" + reportTime.ToString("yyyy-MM-dd HH:mm:ss") +
                "\" timestamp_to=\"" + reportTime.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss") +
                "\" machine_id=\"" + computerID + "\" app_id=\"" + appID + "\">";

        foreach (KeyValuePair<string, AnalyticsReportData> entry in report)
        {
            xml += "<data>";
            xml += "<action>" + entry.Value.action + "</action>";
            xml += "<attribute>n/a</attribute>";
            xml += "<value>" + entry.Value.value + "</value>";
            xml += "<length>" + entry.Value.length + "</length>";
            xml += "<valueElements>";
            foreach (var val in entry.Value.valueElements)
            {
                xml += "<value>" + val.ToString() + "</value>";
            }
            xml += "</valueElements>";
            xml += "</data>";
        }

        xml += "</report>";
        return xml;
    }

    public static void addInteraction(string action)
    {
        // Records the action with a value of 0.
        addInteraction(action, 0.0f);
    }

    /// <summary>
    /// Files the call under the current hour start, e.g. 14:37 goes to 14:00, creating the hour and
    /// action entries on first use, then passes value to that action's addValue.
    /// </summary>
    public static void addInteraction(string action, float value)
    {
        DateTime key = System.DateTime.Now.Date;   //current time up to the hour
        key = key.AddHours(System.DateTime.Now.Hour);

        if (!reportMap.ContainsKey(key))
            reportMap.Add(key, new Dictionary<string, AnalyticsReportData>());

        Dictionary<string, AnalyticsReportData> hourlyReport = reportMap[key];

        if (!hourlyReport.ContainsKey(action))
            hourlyReport.Add(action, AnalyticsReportData.createReportData(action));

        AnalyticsReportData reportData = hourlyReport[action];
        reportData.addValue(value);
    }

    /// <summary>
    /// Prints action:value for every stored hour, in dictionary order.
    /// </summary>
    public void logReports()
    {
        foreach (KeyValuePair<DateTime, Dictionary<string, AnalyticsReportData>> entry in reportMap)
        {
            foreach (var actionEntry in entry.Value)
                Debug.Log(actionEntry.Key + ":" + actionEntry.Value.value);
        }
    }

    /// <summary>
    /// Writes every hour still in the map, closed or not, to the temp folder in the richer temp
    /// format; the result of each write is ignored.
    /// </summary>
    public void save()
    {
        foreach (KeyValuePair<DateTime, Dictionary<string, AnalyticsReportData>> entry in reportMap)
        {
            string xml = generateTempXml(entry.Key, entry.Value);
            saveReport(entry.Key, TEMP_FOLDER, xml);
        }
    }

    /// <summary>
    /// Snapshot taken by loop for saveReports to iterate.
    /// </summary>
    private static Dictionary<System.DateTime, Dictionary<string, AnalyticsReportData>> reportMapCopy;
    /// <summary>
    /// Writes xml to folder/yyyy-MM-dd-HH-mm.xml under the data path and returns true only if the
    /// write succeeded; hour keys always give minutes of 00.
    /// </summary>
    public bool saveReport(DateTime date, string folder, string xml)
    {
        string path = System.IO.Path.Combine(Application.dataPath, folder);
        path = System.IO.Path.Combine(path, date.ToString("yyyy-MM-dd-HH-mm") + ".xml");
        // Directory.Exists is false for a file, so an existing report file of the same name is
        // overwritten by WriteAllText; only a directory at that path blocks the write.
        bool exists = System.IO.Directory.Exists(path);
        if (!exists)
        {
            try
            {
                System.IO.File.WriteAllText(path, xml);
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Log("Could not save report to disk:");
                Debug.LogException(ex);
            }
        }
        return false;
    }

    /// <summary>
    /// Restores reports saved on quit: each temp file's timestamp_from picks the hour, and each
    /// data element is merged into that hour via init. A file is deleted only after it parses
    /// fully. On an error the file is kept and the error logged, but entries already read from it
    /// stay in the map.
    /// </summary>
    public void loadPreviousReports()
    {
        string path = System.IO.Path.Combine(Application.dataPath, TEMP_FOLDER);
        string[] files = System.IO.Directory.GetFiles(path, "*.xml");

        foreach (string file in files)
        {
            try
            {
                XDocument xmlDoc = XDocument.Load(file);
                string tFrom = xmlDoc.Root.Attribute("timestamp_from").Value;
                DateTime timestampFrom = DateTime.Parse(tFrom);

                if (!reportMap.ContainsKey(timestampFrom))
                    reportMap.Add(timestampFrom, new Dictionary<string, AnalyticsReportData>());

                Dictionary<string, AnalyticsReportData> hourlyReport = reportMap[timestampFrom];

                foreach (XElement rElem in xmlDoc.Root.Descendants("data"))
                {
                    string action = rElem.Element("action").Value;
                    string attribute = rElem.Element("attribute").Value;
                    // Element takes the first direct child, so this is the data element's own
                    // value, not those nested in valueElements.
                    float value = float.Parse(rElem.Element("value").Value);

                    List<float> vElems = new List<float>();

                    foreach (XElement vElem in rElem.Element("valueElements").Descendants("value"))
                    {
                        vElems.Add(float.Parse(vElem.Value));
                    }

                    int length = int.Parse(rElem.Element("length").Value);

                    if (!hourlyReport.ContainsKey(action))
                        hourlyReport.Add(action, AnalyticsReportData.createReportData(action));

                    AnalyticsReportData reportData = hourlyReport[action];
                    reportData.init(action, attribute, value, vElems, length);

                }

                System.IO.File.Delete(file);

            }
            catch (System.Exception ex)
            {
                Debug.LogError("Exception occured while loading previous reports:" + ex.Message);
            }
        }
    }

    /// <summary>
    /// Creates the named folder under the data path if missing; failures are logged, not thrown.
    /// </summary>
    private void createFolder(string name)
    {
        string path = System.IO.Path.Combine(Application.dataPath, name);
        bool exists = System.IO.Directory.Exists(path);
        try
        {
            if (!exists)
            {
                System.IO.Directory.CreateDirectory(path);
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log("Could not create folder " + name + ":");
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Reads the first app, machine and APIUrl elements in that order. First throws when one is
    /// missing, so that setting and all settings after it keep their defaults.
    /// </summary>
    private void loadAppConfig()
    {
        try
        {
            XDocument xmlDoc = XDocument.Load(Application.dataPath + configPath);

            IEnumerable<String> configApp =
                from item in xmlDoc.Descendants("app")
                select item.Value;
            appID = configApp.First().ToString();

            IEnumerable<String> configMachine =
                from item in xmlDoc.Descendants("machine")
                select item.Value;
            computerID = configMachine.First().ToString();

            IEnumerable<String> configURL =
                from item in xmlDoc.Descendants("APIUrl")
                select item.Value;
            ANALYTICS_API_URL = configURL.First().ToString();
        }
        catch (System.Exception ex)
        {
            Debug.Log("Could not open appConfig " + Application.dataPath + configPath);
            Debug.LogException(ex);
        }
    }

}
