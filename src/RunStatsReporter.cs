/*
 * Coroutine that posts a run stats record as JSON to the endpoint set in DebugConfig. It ends
 * early with a log when the config, the URL or the record is missing. Otherwise it sends once with
 * an optional bearer key, and on failure it only logs a warning, with no retry.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public static class RunStatsReporter
{
    public static IEnumerator Send(RunStatsRecord record, DebugConfig debugConfig)
    {
        if (debugConfig == null || string.IsNullOrWhiteSpace(debugConfig.StatsEndpointUrl))
        {
            Debug.LogError($"Could not find run stats endpoint URL: {debugConfig?.StatsEndpointUrl}");
            yield break;
        }
        if (record == null)
        {
            Debug.LogWarning("Skipping run stats upload because record was null.");
            yield break;
        }

        string json = JsonUtility.ToJson(record);
        byte[] body = Encoding.UTF8.GetBytes(json);

        using UnityWebRequest req = UnityWebRequest.Put(debugConfig.StatsEndpointUrl, body);
        // The request is created with Put so it carries the raw byte body, then switched to POST.
        // The using declaration disposes it when the coroutine finishes.
        req.method = UnityWebRequest.kHttpVerbPOST;
        req.SetRequestHeader("Content-Type", "application/json");

        if (!string.IsNullOrWhiteSpace(debugConfig.StatsApiKey))
            req.SetRequestHeader("Authorization", "Bearer " + debugConfig.StatsApiKey);

        // UnityWebRequest timeouts are in seconds.
        req.timeout = 15;
        yield return req.SendWebRequest();

        if (req.result != UnityWebRequest.Result.Success)
            Debug.LogWarning($"Run stats upload failed: {req.error}");
    }
}
