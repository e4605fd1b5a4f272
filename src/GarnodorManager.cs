/*
 * Relays callbacks that arrive as single-string messages into typed static C# events for the rest
 * of the game. A static constructor makes sure one persistent GameObject carries this component,
 * so messages addressed by name have a receiver that survives scene loads. Each receiver method
 * first checks whether its event has subscribers. Only then does it turn the raw string into the
 * event's argument, by passing it through, comparing it with a literal, parsing numbers, or
 * deserializing JSON into the CyraRex data types. Subscribers attach to the static events and need
 * no reference to the instance.
 */
using System;
using System.Collections.Generic;
using CyraRex;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The events are static, so the component instance exists only to receive messages. Unity finds
/// message receivers by name through reflection, which reaches the private handlers below too.
/// Renaming any handler breaks delivery to it.
/// </summary>
public class GarnodorManager : MonoBehaviour
{
    // Event-handlers

    public delegate void pushNotificationReceivedEventDelegate(string jsonData);

    public static event pushNotificationReceivedEventDelegate pushNotificationReceivedEvent;

    public delegate void pushRegistrationCompleteEventDelegate(string token);

    public static event pushRegistrationCompleteEventDelegate pushRegistrationCompleteEvent;

    public delegate void referrerReceivedEventDelegate(string referrer);

    public static event referrerReceivedEventDelegate referrerReceivedEvent;

    public delegate void googleAppInvitationFinishedEventDelegate(string ids);

    public static event googleAppInvitationFinishedEventDelegate googleAppInvitationFinishedEvent;

    public delegate void gyroChangedEventDelegate(Quaternion rotation);

    public static event gyroChangedEventDelegate gyroChangedEvent;

    public delegate void gyroOrientationChangedEventDelegate(Orientation orientation);

    public static event gyroOrientationChangedEventDelegate gyroOrientationChangedEvent;

    public delegate void connectivityChangedEventDelegate(bool connected);

    public static event connectivityChangedEventDelegate connectivityChangedEvent;

    public delegate void mailStatusChangedEventDelegate(bool success);

    public static event mailStatusChangedEventDelegate mailStatusChangedEvent;

    public delegate void authenticationSucceededEventDelegate(string playerID);

    public static event authenticationSucceededEventDelegate authenticationSucceededEvent;

    public delegate void authenticationFailedEventDelegate(int errorCode);

    public static event authenticationFailedEventDelegate authenticationFailedEvent;

    public delegate void revealAchievementSucceededEventDelegate(string achievementID);

    public static event revealAchievementSucceededEventDelegate revealAchievementSucceededEvent;

    public delegate void revealAchievementFailedEventDelegate(string achievementID);

    public static event revealAchievementFailedEventDelegate revealAchievementFailedEvent;

    public delegate void unlockAchievementSucceededEventDelegate(string achievementID);

    public static event unlockAchievementSucceededEventDelegate unlockAchievementSucceededEvent;

    public delegate void unlockAchievementFailedEventDelegate(string achievementID);

    public static event unlockAchievementFailedEventDelegate unlockAchievementFailedEvent;

    public delegate void incrementAchievementSucceededEventDelegate(string achievementID);

    public static event incrementAchievementSucceededEventDelegate incrementAchievementSucceededEvent;

    public delegate void incrementAchievementFailedEventDelegate(string achievementID);

    public static event incrementAchievementFailedEventDelegate incrementAchievementFailedEvent;

    public delegate void submitScoreFailedEventDelegate(int errorCode);

    public static event submitScoreFailedEventDelegate submitScoreFailedEvent;

    public delegate void submitScoreSucceededEventDelegate();

    public static event submitScoreSucceededEventDelegate submitScoreSucceededEvent;

    public delegate void questClaimedRewardsForQuestMilestoneEventDelegate(
            QuestMilestone questMilestone);

    public static event questClaimedRewardsForQuestMilestoneEventDelegate
            questClaimedRewardsForQuestMilestoneEvent;

    public delegate void userSignedOutEventDelegate();

    public static event userSignedOutEventDelegate userSignedOutEvent;

    public delegate void questListLauncherAcceptedQuestEventDelegate(Quest quest);

    public static event questListLauncherAcceptedQuestEventDelegate questListLauncherAcceptedQuestEvent;

    public delegate void questCompletedEventDelegate(Quest quest);

    public static event questCompletedEventDelegate questCompletedEvent;

    public delegate void requestReceivedEventDelegate();

    public static event requestReceivedEventDelegate requestReceivedEvent;

    public delegate void giftsLoadedEventDelegate(List<GiftRequest> requests);

    public static event giftsLoadedEventDelegate giftsLoadedEvent;

    public delegate void billingSupportedEventDelegate();

    public static event billingSupportedEventDelegate billingSupportedEvent;

    public delegate void billingNotSupportedEventDelegate(string error);

    public static event billingNotSupportedEventDelegate billingNotSupportedEvent;

    public delegate void queryInventorySucceededEventDelegate(List<Purchase> purchases,
            List<SkuInfo> skuInfos);

    public static event queryInventorySucceededEventDelegate queryInventorySucceededEvent;

    public delegate void queryInventoryFailedEventDelegate(string error);

    public static event queryInventoryFailedEventDelegate queryInventoryFailedEvent;

    public delegate void purchaseSucceededEventDelegate(Purchase purchase);

    public static event purchaseSucceededEventDelegate purchaseSucceededEvent;

    public delegate void purchaseFailedEventDelegate(string error, int errorcode);

    public static event purchaseFailedEventDelegate purchaseFailedEvent;

    public delegate void consumePurchaseSucceededEventDelegate(Purchase purchase);

    public static event consumePurchaseSucceededEventDelegate consumePurchaseSucceededEvent;

    public delegate void consumePurchaseFailedEventDelegate(string error);

    public static event consumePurchaseFailedEventDelegate consumePurchaseFailedEvent;

    public delegate void snapshotListUserRequestedNewSnapshotEventDelegate();

    public static event snapshotListUserRequestedNewSnapshotEventDelegate
            snapshotListUserRequestedNewSnapshotEvent;

    public delegate void snapshotListCanceledEventDelegate();

    public static event snapshotListCanceledEventDelegate snapshotListCanceledEvent;

    public delegate void snapshotListUserSelectedSnapshotEventDelegate(SnapshotMetadata metadata);

    public static event snapshotListUserSelectedSnapshotEventDelegate snapshotListUserSelectedSnapshotEvent;

    public delegate void loadSnapshotSucceededEventDelegate(Snapshot snapshot);

    public static event loadSnapshotSucceededEventDelegate loadSnapshotSucceededEvent;

    public delegate void loadSnapshotFailedEventDelegate(string errorCode);

    public static event loadSnapshotFailedEventDelegate loadSnapshotFailedEvent;

    public delegate void mediationInterstitialLoadedEventDelegate();

    public static event mediationInterstitialLoadedEventDelegate mediationInterstitialLoadedEvent;

    public delegate void mediationInterstitialFailedEventDelegate();

    public static event mediationInterstitialFailedEventDelegate mediationInterstitialFailedEvent;

    public delegate void mediationInterstitialClickedEventDelegate(string networkName);

    public static event mediationInterstitialClickedEventDelegate mediationInterstitialClickedEvent;

    public delegate void mediationBannerLoadedEventDelegate();

    public static event mediationBannerLoadedEventDelegate mediationBannerLoadedEvent;

    /// <summary>
    /// Runs once, before the first access to any static member of the type, such as subscribing to
    /// an event, and builds the receiver object if none exists. Adding the component here does not
    /// run this constructor again, because the type is already being initialized.
    /// </summary>
    static GarnodorManager() {
        try {
            // An existing instance, such as one placed in a scene, is kept, and no duplicate is
            // created.
            if (FindObjectOfType<GarnodorManager>() != null) return;

            // Anything that addresses this object by name must use this exact string.
            var garnodorManagerObject = new GameObject("GarnodorManager");
            garnodorManagerObject.AddComponent<GarnodorManager>();
            // Keeps the receiver across scene loads, so events still fire after the first scene
            // unloads.
            DontDestroyOnLoad(garnodorManagerObject);
        } catch (UnityException) {
            Debug.Log("This should not happen");
        }
    }

    public void pushNotificationReceived(string jsonData) {
        // Checking for subscribers before invoking avoids calling a null delegate. Every handler
        // uses the same guard, so with no listeners the payload is never parsed, and malformed
        // input throws only while someone is subscribed.
        if (pushNotificationReceivedEvent != null) {
            pushNotificationReceivedEvent(jsonData);
        }
    }

    public void pushRegistrationComplete(string token) {
        if (pushRegistrationCompleteEvent != null) {
            pushRegistrationCompleteEvent(token);
        }
    }

    public void referrerReceived(string referrer) {
        if (referrerReceivedEvent != null) {
            referrerReceivedEvent(referrer);
        }
    }

    public void googleAppInvitationFinished(string ids) {
        if (googleAppInvitationFinishedEvent != null) {
            googleAppInvitationFinishedEvent(ids);
        }
    }

    /// <summary>
    /// The match is exact and case-sensitive. "Success" gives true, while "success", "Failed" or an
    /// empty string give false. A null argument throws when there are subscribers.
    /// </summary>
    public void mailStatus(string success) {
        if (mailStatusChangedEvent != null) {
            mailStatusChangedEvent(success.Equals("Success"));
        }
    }

    public void gyroChanged(string angleRaw) {
        if (gyroChangedEvent != null) {
            // Expects four colon-separated numbers in x, y, z, w order, so "0:0:0.7071:0.7071"
            // yields Quaternion(0, 0, 0.7071, 0.7071). Fewer than four parts throws
            // IndexOutOfRangeException, and extra parts are ignored. float.Parse follows the
            // current culture's number format.
            var angleArray = angleRaw.Split(new[] {':'});
            var rotation = new Quaternion(float.Parse(angleArray[0]), float.Parse(angleArray[1]),
                    float.Parse(angleArray[2]), float.Parse(angleArray[3]));

            gyroChangedEvent(rotation);
        }
    }

    public void gyroOrientationChanged(string newOrientation) {
        if (gyroOrientationChangedEvent != null) {
            // The integer is cast straight to Orientation, so "0" gives Portrait and "1" gives
            // Landscape. Any other integer produces an unnamed enum value without error, and
            // non-numeric text throws FormatException.
            gyroOrientationChangedEvent((Orientation) int.Parse(newOrientation));
        }
    }

    public void connectivityChanged(string connected) {
        if (connectivityChangedEvent != null) {
            // Only the exact text "1" counts as connected; "0", "true" or anything else reports
            // false.
            connectivityChangedEvent(connected.Equals("1"));
        }
    }

    public void questListLauncherClaimedRewardsForQuestMilestone(string json) {
        if (questClaimedRewardsForQuestMilestoneEvent != null) {
            questClaimedRewardsForQuestMilestoneEvent(
                    JsonConvert.DeserializeObject<QuestMilestone>(json));
        }
    }

    /// <summary>
    /// The string argument is ignored and exists only to fit the one-string message shape; the
    /// other handlers with unused or empty parameters follow the same rule.
    /// </summary>
    private void userSignedOut(string empty) {
        if (userSignedOutEvent != null) {
            userSignedOutEvent();
        }
    }

    private void questListLauncherAcceptedQuest(string json) {
        if (questListLauncherAcceptedQuestEvent != null) {
            questListLauncherAcceptedQuestEvent(JsonConvert.DeserializeObject<Quest>(json));
        }
    }

    private void questCompleted(string json) {
        if (questCompletedEvent != null) {
            questCompletedEvent(JsonConvert.DeserializeObject<Quest>(json));
        }
    }

    private void requestReceived(string unused) {
        if (requestReceivedEvent != null) {
            requestReceivedEvent();
        }
    }

    private void giftsLoaded(string jsonArray) {
        if (giftsLoadedEvent != null) {
            // A JSON array maps to List<GiftRequest>; the JSON text null gives a null list, not an
            // empty one.
            giftsLoadedEvent(JsonConvert.DeserializeObject<List<GiftRequest>>(jsonArray));
        }
    }

    private void authenticationFailed(string error) {
        if (authenticationFailedEvent != null) {
            // The error text must be a plain integer, or int.Parse throws FormatException before
            // any subscriber runs.
            authenticationFailedEvent(int.Parse(error));
        }
    }

    private void authenticationSucceeded(string playerID) {
        if (authenticationSucceededEvent != null) {
            authenticationSucceededEvent(playerID);
        }
    }

    private void revealAchievementSucceeded(string achievementId) {
        if (revealAchievementSucceededEvent != null) {
            revealAchievementSucceededEvent(achievementId);
        }
    }

    private void revealAchievementFailed(string achievementId) {
        if (revealAchievementFailedEvent != null) {
            revealAchievementFailedEvent(achievementId);
        }
    }

    private void unlockAchievementSucceeded(string achievementId) {
        if (unlockAchievementSucceededEvent != null) {
            unlockAchievementSucceededEvent(achievementId);
        }
    }

    private void unlockAchievementFailed(string achievementId) {
        if (unlockAchievementFailedEvent != null) {
            unlockAchievementFailedEvent(achievementId);
        }
    }

    private void incrementAchievementSucceeded(string achievementId) {
        if (incrementAchievementSucceededEvent != null) {
            incrementAchievementSucceededEvent(achievementId);
        }
    }

    private void incrementAchievementFailed(string achievementId) {
        if (incrementAchievementFailedEvent != null) {
            incrementAchievementFailedEvent(achievementId);
        }
    }

    private void submitScoreFailed(string errorCode) {
        if (submitScoreFailedEvent != null) {
            // Parsed to int in the same way as authenticationFailed, so non-numeric text throws
            // here as well.
            submitScoreFailedEvent(int.Parse(errorCode));
        }
    }

    private void submitScoreSucceeded(string empty) {
        if (submitScoreSucceededEvent != null) {
            submitScoreSucceededEvent();
        }
    }

    public void billingSupported(string empty) {
        if (billingSupportedEvent != null) {
            billingSupportedEvent();
        }
    }

    public void billingNotSupported(string error) {
        if (billingNotSupportedEvent != null) {
            billingNotSupportedEvent(error);
        }
    }

    public void queryInventorySucceeded(string json) {
        if (queryInventorySucceededEvent != null) {
            // The JSON should be an object with purchases and skus arrays, which are unpacked into
            // the event's two arguments. A missing key leaves that list null, and subscribers
            // receive it as is.
            var result = JsonConvert.DeserializeObject<QueryInventoryResult>(json);
            queryInventorySucceededEvent(result.purchases, result.skus);
        }
    }

    public void queryInventoryFailed(string error) {
        if (queryInventoryFailedEvent != null) {
            queryInventoryFailedEvent(error);
        }
    }

    // Successful purchase of product.
    private void purchaseSucceeded(string json) {
        if (purchaseSucceededEvent != null) {
            purchaseSucceededEvent(JsonConvert.DeserializeObject<Purchase>(json));
        }
    }

    // Error in purchasing product.
    public void purchaseFailed(string json) {
        if (purchaseFailedEvent != null) {
            // The payload must be an object with "result" and "response" keys. Json.NET boxes
            // integer values as long, so the value goes through ToString before int.Parse.
            // {"result":"Canceled","response":1} gives ("Canceled", 1), and a missing key throws
            // KeyNotFoundException.
            var result = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
            purchaseFailedEvent(result["result"].ToString(), int.Parse(result["response"].ToString()));
        }
    }

    public void consumePurchaseSucceeded(string json) {
        if (consumePurchaseSucceededEvent != null) {
            // Reports the same Purchase shape as a successful purchase, deserialized from JSON.
            consumePurchaseSucceededEvent(JsonConvert.DeserializeObject<Purchase>(json));
        }
    }

    public void consumePurchaseFailed(string error) {
        if (consumePurchaseFailedEvent != null) {
            consumePurchaseFailedEvent(error);
        }
    }

    public void snapshotListUserRequestedNewSnapshot(string unused) {
        if (snapshotListUserRequestedNewSnapshotEvent != null) {
            snapshotListUserRequestedNewSnapshotEvent();
        }
    }

    public void snapshotListCanceled(string unused) {
        if (snapshotListCanceledEvent != null) {
            snapshotListCanceledEvent();
        }
    }

    public void snapshotListUserSelectedSnapshot(string jsonData) {
        if (snapshotListUserSelectedSnapshotEvent != null) {
            // SnapshotMetadata holds only Name and Description, not the saved bytes; those bytes
            // travel in Snapshot through loadSnapshotSucceeded.
            snapshotListUserSelectedSnapshotEvent(
                    JsonConvert.DeserializeObject<SnapshotMetadata>(jsonData));
        }
    }

    public void loadSnapshotSucceeded(string jsonData) {
        if (loadSnapshotSucceededEvent != null) {
            // Snapshot.Data is a byte array, which Json.NET reads from a base64 string.
            loadSnapshotSucceededEvent(JsonConvert.DeserializeObject<Snapshot>(jsonData));
        }
    }

    /// <summary>
    /// The error code is passed on as text, unlike the authentication and score failures, which are
    /// parsed to int.
    /// </summary>
    public void loadSnapshotFailed(string errorCode) {
        if (loadSnapshotFailedEvent != null) {
            loadSnapshotFailedEvent(errorCode);
        }
    }

    public void mediationInterstitialLoaded(string unused) {
        if (mediationInterstitialLoadedEvent != null) {
            mediationInterstitialLoadedEvent();
        }
    }

    /// <summary>
    /// No failure reason is relayed; subscribers learn only that an interstitial failed.
    /// </summary>
    public void mediationInterstitialFailed(string unused) {
        if (mediationInterstitialFailedEvent != null) {
            mediationInterstitialFailedEvent();
        }
    }

    public void mediationInterstitialClicked(string networkName) {
        if (mediationInterstitialClickedEvent != null) {
            // The network name passes through unchanged, with no parsing.
            mediationInterstitialClickedEvent(networkName);
        }
    }

    public void mediationBannerLoaded(string unused) {
        if (mediationBannerLoadedEvent != null) {
            mediationBannerLoadedEvent();
        }
    }
}
