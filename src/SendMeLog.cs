/*
 * Collects Unity log messages into a static buffer and hands them to the system mail client as a
 * mailto link. Init stores the recipient, subscribes the callback, creates one persistent host
 * object and can schedule a timed Stop on it. Stop sends the buffer, then disables gathering.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class SendMeLog : MonoBehaviour
{
    private static string email;
    private static bool sendLog;
    private static GameObject _gameObject;
    private static readonly StringBuilder _sb = new StringBuilder();
    private static Application.LogCallback _callback;

    private static void _logCallback(string condition, string stackTrace, LogType type)
    {
        if (sendLog)
        {
            // A warning "low fps" with stack "a" becomes "[Warning] low fps (a)"; an empty stack
            // adds nothing.
            _sb.Append(string.Format("[{0}] {1}{2}\n", type, condition,
                                     string.IsNullOrEmpty(stackTrace) ? string.Empty : string.Format(" ({0})", stackTrace)));
        }
    }

    /// <summary>
    /// Init SendMeLog, with given receiver address and time
    /// </summary>
    public static void Init(string _email, float time = 0f)
    {
        email = _email;
        sendLog = true;

        // The host object marks that the callback is already subscribed, so later Init calls only
        // update the address and timer.
        if (!_gameObject)
        {
            if (_callback == null)
            {
                _callback = _logCallback;
            }
            Application.logMessageReceived += _callback;
            sendLog = true;
            _gameObject = new GameObject("_sendMeLog", typeof(SendMeLog));
            DontDestroyOnLoad(_gameObject);
        }

        // Times of 0.1 seconds or less, including the default 0, schedule no stop.
        if (time > 0.1f)
        {
            var sendMeLog = _gameObject.GetComponent<SendMeLog>();
            sendMeLog.StartCoroutine(sendMeLog._StopAfter(time));
        }
    }

    /// <summary>
    /// Wait the given time, then stop gathering logs and send them
    /// </summary>
    private IEnumerator _StopAfter(float time)
    {
        yield return new WaitForSeconds(time);
        Stop();
    }

    /// <summary>
    /// Stop gathering logs and send the log gathered so far
    /// </summary>
    public static void Stop()
    {
        // Runs before clearing the flag because _SendMail returns early when it is false, so a
        // second Stop opens nothing.
        _SendMail();
        sendLog = false;
    }

    /// <summary>
    /// Generate the mail datas
    /// </summary>
    private static void _SendMail()
    {
        if (!sendLog)
            return;
        // EscapeURL turns spaces into '+', which mail clients show literally, so they become %20.
        var subject = WWW.EscapeURL(string.Format("Log from [{0}:{1}:{2}] {3}",
                                                  SystemInfo.deviceModel,
                                                  SystemInfo.deviceName,
                                                  SystemInfo.deviceType,
                                                  SystemInfo.deviceUniqueIdentifier))
            .Replace("+", "%20");
        var body = WWW.EscapeURL(_sb.ToString()).Replace("+","%20");
        var uri = "mailto:" + email + "?subject=" + subject + "&body=" + body;
        
        Application.OpenURL(uri);
    }
}
