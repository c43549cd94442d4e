/*
 * Wraps the Facebook SDK in one persistent Unity object. Awake initializes the SDK, and connect
 * logs in with read permissions. OnLoggedIn then requests the player's photo and profile with
 * friends, and starts a coroutine that polls the app's score list every timeForReAskScores
 * seconds. Results reach other code through the events and the static collections. Photo, profile
 * and score requests that fail are reissued at once. Permission flags are cached in PlayerPrefs
 * per account id and reset when a different account logs in. Brag, invite, challenge and
 * score-posting calls do nothing when no one is logged in.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;


/// <summary>
/// Only one instance survives Awake; every later copy destroys itself, and the survivor is reached
/// through instance.
/// </summary>
public class FacebookManager : MonoBehaviour
{
    //----------------------- SINGLETON --------------------------------------

    private static FacebookManager _instance;
    /// <summary>
    /// Set true before a login, brag, invite or challenge dialog opens, and set false in that
    /// dialog's callback.
    /// </summary>
    public static bool WAITFORFACEBOOKUI = false;
    /// <summary>
    /// Count of entries in the latest score response, which includes the player's own entry when
    /// present.
    /// </summary>
    public static int numberOfFriends = 0;
    /// <summary>
    /// These three flags are set from the me/permissions response and are restored from or reset in
    /// PlayerPrefs by the profile callback in OnLoggedIn.
    /// </summary>
    public bool permission_email = false;
    public bool permission_user_friends = false;
    public bool permission_publish_actions = false;
    /// <summary>
    /// Id of the logged-in account, used to pick the player's own score out of the score list; it
    /// stays empty until the profile request succeeds.
    /// </summary>
    public static string lastUID = "";
    LoadingState loadingState = LoadingState.WAITING_FOR_INIT;
    /// <summary>
    /// True from the moment QueryScores sends its request until the callback runs; the polling
    /// coroutine waits on it so requests never overlap.
    /// </summary>
    public bool waitingForScores = false;
    /// <summary>
    /// Seconds between polls; with 10, the next query goes out about 10 seconds after the loop
    /// resumes, plus any time still spent waiting on the previous query.
    /// </summary>
    public int timeForReAskScores = 10;

    /// <summary>
    /// Each event starts with an empty handler, so raising it with no subscribers does not throw.
    /// </summary>
    public event Action facebook_WeAreLoggedOut = () => { };
    public event Action<int> facebook_GotPlayerScore = (int score) => { };
    public event Action<string, Texture> facebook_GotAnOpponentPhoto = (string ID, Texture texture) => { };
    public event Action<List<object>> facebook_ScoreListLoaded = (List<object> list) => { };
    public event Action<Texture> facebook_GotPlayerPhoto = (Texture texture) => { };
    public event Action<string> facebook_GotPlayerName = (string name) => { };

    public static FacebookManager instance { get { return _instance; } }

    /// <summary>
    /// Stays null until the first successful profile response is parsed.
    /// </summary>
    public static List<object> friends = null;
    public static Dictionary<string, string> profile = null;

    /// <summary>
    /// Holds one entry per user id, merged across polls and kept sorted highest score first.
    /// </summary>
    public static List<Dictionary<string, object>> scoresFB = new List<Dictionary<string, object>>();
    /// <summary>
    /// Pictures keyed by user id; an id is added at most once and is never replaced.
    /// </summary>
    public static Dictionary<string, Texture> friendImages = new Dictionary<string, Texture>();
    public static Dictionary<string, int> scores = new Dictionary<string, int>();
    // player info

    public Texture userPhoto;
    public string userName;
    public bool haveUserPicture = false;
    public int playerScore = 0;


    //

    private enum LoadingState
    {
        WAITING_FOR_INIT,
        WAITING_FOR_INITIAL_PLAYER_DATA,
        DONE,
    }

    /// <summary>
    /// Keeps the first instance alive across scene loads and starts SDK initialization from it
    /// alone.
    /// </summary>
    void Awake()
    {

        Debug.Log("awake facebook " + _instance);
        // Check for existence of another instance
        if (_instance != null && _instance != this)
        {
            // A second instance was found so destroy it and any (assumed to be) parent
            // You could remove the Destroy of the parent if this script is on the root object
            Destroy(this);
            Destroy(this.gameObject);
        }
        else
        {
            // This is the main instance, so store this reference and protect it

            _instance = this;
            DontDestroyOnLoad(this);
            Debug.Log("awake facebook");
            // If init finds an existing session, the login flow runs without showing a login
            // dialog.
            FB.Init(() =>
            {
                Debug.Log("initialized");
                if (FB.IsLoggedIn)
                {
                    OnLoggedIn();
                }
            }, OnHideUnity);
        }
    }

    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("OnHideUnity / isGameShown= " + isGameShown);
    }



    public void logOut()
    {
        FB.LogOut();
        // The score polling started by OnLoggedIn stops here; the next login starts it again.
        StopAllCoroutines();
        facebook_WeAreLoggedOut();
        // Clearing the stored id makes the next login count as a new account, so the cached
        // permission flags are reset then.
        PlayerPrefs.SetString("FACEBOOK_uid", string.Empty);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Runs cont at once when already logged in; otherwise it shows the login dialog and runs cont
    /// only after permissions are read and OnLoggedIn has started.
    /// </summary>
    public void connect(Action cont, Action contError)
    {
        Debug.Log("connect...");
        if (FB.IsLoggedIn)
        {
            cont();
        }
        else
        {
            WAITFORFACEBOOKUI = true;
            FB.LogInWithReadPermissions(new List<string>() { "email,user_friends" }, result =>
            {
                // Cleared before the result is checked, so it is also lowered when the player
                // cancels.
                WAITFORFACEBOOKUI = false;
                if (FB.IsLoggedIn)
                {
                    // cont runs right after OnLoggedIn sends its requests, before profile, photo
                    // or scores arrive.
                    getPermissions(() => { OnLoggedIn(); cont(); }, () => { });
                }
                else
                {
                    contError();
                }
            });
        }
       
    }

    /// <summary>
    /// Each top-level value of the response is treated as a list of dictionaries, and every value
    /// in them is compared to the three permission names. A match sets the flag and stores 1 in
    /// PlayerPrefs. Flags are never cleared here.
    /// </summary>
    public void getPermissions(Action cont, Action contError)
    {
        FB.API("me/permissions", HttpMethod.GET, result =>
        {
            if (result.Error != null)
            {
                Debug.LogError(" !! " + result.Error);
                contError();
                return;
            }

            var data = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            foreach (var response in data.Keys)
            {
                Debug.Log(data[response]);
                var permissions = (List<System.Object>)data[response];

                foreach (var permission in permissions)
                {
                    var permissionDict = (Dictionary<string, object>)permission;
                    foreach (var perm in permissionDict.Keys)
                    {
                        if (permissionDict[perm].Equals("email"))
                        {
                            permission_email = true;
                            PlayerPrefs.SetInt("FACEBOOK_permission_email", 1);
                        }
                        if (permissionDict[perm].Equals("user_friends"))
                        {
                            permission_user_friends = true;
                            PlayerPrefs.SetInt("FACEBOOK_permission_user_friends", 1);
                        }
                        if (permissionDict[perm].Equals("publish_actions"))
                        {
                            permission_publish_actions = true;
                            PlayerPrefs.SetInt("FACEBOOK_permission_publish_actions", 1);
                        }
                    }
                }
            }
            // Saved once after all matches, then cont runs on the main callback path; contError
            // runs only on a request error.
            PlayerPrefs.Save();
            cont();
        });
    }

    void OnLoggedIn()
    {
        Debug.Log("loguedin...");

        // MyPictureCallback repeats this same request until it succeeds.
        FB.API(Util.GetPictureURL("me", 128, 128), HttpMethod.GET, MyPictureCallback);
        // with friends
        string profileQuery = "/me?fields=id,first_name,friends.limit(100).fields(first_name,id)";
        // Declared as null first so the lambda can pass itself to FB.API when it retries.
        FacebookDelegate<IGraphResult> onProfile = null;
        onProfile = result =>
        {

            Debug.Log("loguedin ++");
            // A failed request has no profile: it is asked again, as APICallback does.
            if (result.Error != null)
            {
                Debug.Log(result.Error);
                FB.API(profileQuery, HttpMethod.GET, onProfile);
                return;
            }
            string uid = (string)(result.ResultDictionary)["id"];
            // The id stored in PlayerPrefs identifies which account the cached permission flags
            // belong to.
            lastUID = PlayerPrefs.GetString("FACEBOOK_uid", string.Empty);

            // For a new account the cached flags are zeroed and the id is stored; for the same
            // account the flags are restored from PlayerPrefs.
            if (lastUID != uid)
            {
                lastUID = uid;

                PlayerPrefs.SetInt("FACEBOOK_permission_email", 0);
                PlayerPrefs.SetInt("FACEBOOK_permission_user_friends", 0);
                PlayerPrefs.SetInt("FACEBOOK_permission_publish_actions", 0);

                PlayerPrefs.SetString("FACEBOOK_uid", uid);
                PlayerPrefs.Save();

                permission_email = false;
                permission_user_friends = false;
                permission_publish_actions = false;
            }
            else
            {
                permission_email = PlayerPrefs.GetInt("FACEBOOK_permission_email", 0) == 1;
                permission_user_friends = PlayerPrefs.GetInt("FACEBOOK_permission_user_friends", 0) == 1;
                permission_publish_actions = PlayerPrefs.GetInt("FACEBOOK_permission_publish_actions", 0) == 1;

            }
            if (permission_publish_actions)
            {
                Debug.Log("already granted permission_publish_actions");
            }

            if (permission_email)
            {
                Debug.Log("already granted permission_email permission_user_friends");
            }

            // The same successful result also fills profile, userName and friends.
            APICallback(result);
        };
        FB.API(profileQuery, HttpMethod.GET, onProfile);

        // start UNCONDITIONAL ASK FOR SCORES
        StartCoroutine(askForScores());

    }

    /// <summary>
    /// Queries once at start, then loops: it waits the interval, waits one frame at a time while a
    /// query is pending, and queries again. It runs until logOut stops it.
    /// </summary>
    IEnumerator askForScores()
    {

        Debug.Log("QUERY SCORE COROUTINE START !");

        QueryScores();

        while(true)
        {
            yield return new WaitForSeconds(timeForReAskScores);

            while(waitingForScores)
            {

                // Resumes on the next frame, so the pending check runs once per frame.
                yield return 1;
            }

            QueryScores();
        }
    }

    void QueryScores()
    {
        Debug.Log("Query Scores !");
        // Raised before the request so the coroutine will not start a second query.
        waitingForScores = true;

        FB.API("/app/scores?fields=score,user.limit(100)", HttpMethod.GET, result =>
        {
            waitingForScores = false;


            if (result.Error != null)
            {
                Debug.Log("Query Scores Error : " + result.Error);

                // Retried at once with no delay, which raises waitingForScores again.
                QueryScores();

                return;
            }

            Debug.Log("Query Scores OK");

            List<System.Object> scores_list = Util.DeserializeScores(result.RawResult);

            foreach (object score in scores_list)
            {
                // Each entry is expected to hold a user dictionary with an id and a score.
                Dictionary<string, object> entry = (Dictionary<string, object>)score;

                Dictionary<string, object> user = (Dictionary<string, object>)entry["user"];
                string userId = (string)user["id"];


                // load my score!:
                if (string.Equals(userId, lastUID))
                {
                    // Matches only once lastUID is set, so polls answered before the profile
                    // arrives skip this.
                    playerScore = getScoreFromEntry(entry);
                    facebook_GotPlayerScore(playerScore);
                }

                // Any older entry for the same user is replaced. For example, if user X had 50 and
                // now has 80, the 50 entry is removed and the 80 entry is added.
                bool alreadyInScoresFB = false;
                Dictionary<string, object> alreadyInScore = new Dictionary<string, object>();

                foreach (Dictionary<string, object> i in scoresFB)
                {
                    if (userId.Equals(((Dictionary<string, object>)i["user"])["id"]))
                    {
                        alreadyInScoresFB = true;
                        alreadyInScore = i;

                    }
                }

                if (alreadyInScoresFB)
                {
                    scoresFB.Remove(alreadyInScore);
                }

                scoresFB.Add(entry);

                // friends photos & UI ranking
                if (!friendImages.ContainsKey(userId))
                {
                    // Sent only for ids without a picture. The callback checks again because
                    // several polls can request the same id before the first reply. A failed
                    // picture is not stored, so the next poll asks again.
                    FB.API(Util.GetPictureURL(userId, 128, 128), HttpMethod.GET, pictureResult =>
                    {
                        if (!friendImages.ContainsKey(userId))
                        {
                            if (pictureResult.Error == null)
                            {
                                friendImages.Add(userId, pictureResult.Texture);
                                facebook_GotAnOpponentPhoto(userId, pictureResult.Texture);
                            }
                        }
                    });

                }
            }

            // Negating CompareTo sorts in descending order: for 80 against 50, CompareTo gives 1
            // and the negation gives -1, so 80 comes first.
            scoresFB.Sort(delegate (Dictionary<string, object> firstObj, Dictionary<string, object> secondObj) {
                return -getScoreFromEntry(firstObj).CompareTo(getScoreFromEntry(secondObj));
            });

            numberOfFriends = scores_list.Count;

            // Subscribers get this response's raw list, not the merged scoresFB.
            facebook_ScoreListLoaded(scores_list);

        });

    }

    /// <summary>
    /// Convert.ToInt32 accepts the numeric types a JSON parser may produce. A missing score key
    /// throws.
    /// </summary>
    public static int getScoreFromEntry(System.Object obj)
    {
        Dictionary<string, object> i = (Dictionary<string, object>)obj;
        return Convert.ToInt32(i["score"]);
    }


    /// <summary>
    /// Encodes the texture as PNG and posts it as the image field of me/photos; the callback gets
    /// the raw result.
    /// </summary>
    public void uploadAPicture(Texture2D tex, Action<IGraphResult> onPhotoUploaded)
    {
        var wwwForm = new WWWForm();
        byte[] bytes = tex.EncodeToPNG();
        wwwForm.AddBinaryData("image", bytes, "test.png");
        FB.API("me/photos", HttpMethod.POST, (r) => { onPhotoUploaded(r); }, wwwForm);

    }

    /// <summary>
    /// photoUploadedID is used directly as the picture URI, so it must be an absolute URI or the
    /// Uri constructor throws.
    /// </summary>
    public void feed(string told, string linkCaption, string photoUploadedID, string linkname, string link)
    {

        FacebookDelegate<IShareResult> callback = result2 =>
        {
            WAITFORFACEBOOKUI = false;
        };

        FB.FeedShare(string.Empty, new Uri(link), linkname, linkCaption, string.Empty, new Uri(photoUploadedID), string.Empty, callback);
    }

    /// <summary>
    /// Turns an uploaded photo id into a photo page URL for the share picture. No callback is
    /// passed.
    /// </summary>
    public void feedWithUploadedPhoto(string linkCaption, string photoUploadedID, string linkname, string link)
    {
        FB.FeedShare(
            string.Empty,
            new Uri(link),
            linkname,
            linkCaption,
            string.Empty,
            new Uri("https://www.facebook.com/photo.php?fbid=" + photoUploadedID),
            string.Empty

            );
    }

    /// <summary>
    /// Opens a feed share with no picture; cont runs when the dialog closes, whatever the outcome.
    /// </summary>
    void onAuthorizedBrag(IGraphResult result, string facebook_brag_linkCaption, string facebook_brag_linkName, string facebookbrag_Link, Action cont)
    {
        FB.FeedShare(
            string.Empty,
            new Uri(facebookbrag_Link),
            facebook_brag_linkName,
            facebook_brag_linkCaption,
            string.Empty,
            null,
            string.Empty,
            result2 =>
            {
                WAITFORFACEBOOKUI = false;
                cont();
            });
    }
    /// <summary>
    /// Returns without calling cont when logged out. %1s becomes the app name and %2s the score, so
    /// a caption "Got %2s in %1s" with score 120 becomes "Got 120 in" followed by the app name.
    /// </summary>
    public void bragMyScore(int score, Action cont)
    {
        if (!FB.IsLoggedIn)
        {
            return;
        }

        WAITFORFACEBOOKUI = true;

        this.onAuthorizedBrag(null, TextManager.translate["facebook_brag_linkCaption"].Replace("%1s", TextManager.translate["app_name"]).Replace("%2s", score.ToString()), TextManager.translate["facebook_brag_linkName"].Replace("%1s", TextManager.translate["app_name"]), TextManager.translate["facebook_brag_Link"].Replace("%1s", TextManager.translate["app_name"]), cont);

    }

    /// <summary>
    /// Sends an app request with the translated message and title and no fixed recipients.
    /// </summary>
    public void FaceBookInvite()
    {
        if (!FB.IsLoggedIn)
        {
            return;
        }

        WAITFORFACEBOOKUI = true;
        string inviteMessage = TextManager.translate["facebook_invite_message"].Replace("%1s", TextManager.translate["app_name"]);
        string inviteData = TextManager.translate["facebook_invite_data"].Replace("%1s", TextManager.translate["app_name"]);
        string inviteTitle = TextManager.translate["facebook_invite_title"].Replace("%1s", TextManager.translate["app_name"]);
        FB.AppRequest(
            inviteMessage,
            null,
            null,
            null,
            null,
            null,
            inviteTitle,
            delegate (IAppRequestResult result)
            {

                WAITFORFACEBOOKUI = false;
                // The result is only logged, as cancelled or as sent.
                if (result != null)
                {
                    var responseObject = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

                    object obj = 0;
                    // The cancelled key is checked first, so a response holding both keys is
                    // logged as cancelled.
                    if (responseObject.TryGetValue("cancelled", out obj))
                    {
                        Debug.Log("Request cancelled");
                    }
                    else if (responseObject.TryGetValue("request", out obj))
                    {
                        Debug.Log("Request sent");
                        // this is the request ID
                    }

                }
            }
        );
    }


    /// <summary>
    /// Returns without calling cont when logged out or when friendIDS is empty. The request data
    /// carries the score as JSON; for example, 250 gives {"challenge_score":250}.
    /// </summary>
    public void defyDefeatedFriends(int newScore, string[] friendIDS, Action cont)
    {

        if (!FB.IsLoggedIn || friendIDS.Length == 0)
        {
            return;
        }

        WAITFORFACEBOOKUI = true;

        string inviteMessage = TextManager.translate["facebook_defyDefeated_message"].Replace("%1s", TextManager.translate["app_name"]).Replace("%2s", newScore.ToString());
        string inviteTitle = TextManager.translate["facebook_defyDefeated_title"].Replace("%1s", TextManager.translate["app_name"]);
        FB.AppRequest(
            inviteMessage, friendIDS, null, new List<string>(), null, "{\"challenge_score\":" + newScore + "}", inviteTitle,
           delegate (IAppRequestResult result) { defyRequestCallback(result, cont); }
        );

    }

    /// <summary>
    /// Like defyDefeatedFriends, but it has no empty-list check and passes null rather than an
    /// empty list for the filters.
    /// </summary>
    public void challengeFriends(int newScore, string[] friendIDS, Action cont)
    {
        if (!FB.IsLoggedIn)
        {
            return;
        }

        WAITFORFACEBOOKUI = true;

        string inviteMessage = TextManager.translate["facebook_challengeFriends_message"].Replace("%1s", TextManager.translate["app_name"]).Replace("%2s", newScore.ToString());
        string inviteTitle = TextManager.translate["facebook_challengeFriendsd_title"].Replace("%1s", TextManager.translate["app_name"]);
        FB.AppRequest(
             inviteMessage, friendIDS, null, null, null, "{\"challenge_score\":" + newScore + "}", inviteTitle,
            delegate (IAppRequestResult result) { defyRequestCallback(result, cont); }
        );

    }

    /// <summary>
    /// Lowers the dialog flag, logs the outcome, and calls the continuation in every case,
    /// including cancel.
    /// </summary>
    private void defyRequestCallback(IAppRequestResult result, Action facebook_DefyDone)
    {
        WAITFORFACEBOOKUI = false;
        if (result != null)
        {
            var responseObject = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

            object obj = 0;
            if (responseObject.TryGetValue("cancelled", out obj))
            {
                Debug.Log("Request cancelled");
            }
            else if (responseObject.TryGetValue("request", out obj))
            {
                Debug.Log("Request sent");

                // this is the request ID
            }
        }

        facebook_DefyDone();
    }

    // Callbacks
    void MyPictureCallback(IGraphResult result)
    {

        // On failure the same picture request is reissued with this method as its callback, with
        // no limit on retries.
        if (result.Error != null)
        {
            FB.API(Util.GetPictureURL("me", 128, 128), HttpMethod.GET, MyPictureCallback);

        }
        else
        {
            // The picture is stored and flagged before the event fires, so handlers can read
            // userPhoto.
            userPhoto = result.Texture;
            haveUserPicture = true;
            facebook_GotPlayerPhoto(userPhoto);
        }
    }

    /// <summary>
    /// Parses the profile response into profile, userName and friends; on error it repeats the
    /// profile query with itself as callback.
    /// </summary>
    private void APICallback(IGraphResult result)
    {
        Debug.Log("APICallback");
        if (result.Error != null)
        {
            Debug.Log(result.Error);
            // let's just try again
            FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", HttpMethod.GET, APICallback);
            return;
        }

        // lets print out some player data;
        profile = Util.DeserializeJSONProfile(result.RawResult);
        // Throws if the parsed profile has no first_name key.
        userName = profile["first_name"];
        Debug.Log("got first name from facebook : " + userName);

        facebook_GotPlayerName(userName);

        // lets print out how many friends we have;
        friends = Util.DeserializeJSONFriends(result.RawResult);
        Debug.Log("friends:");
        string log = string.Empty;

        // Builds a text line for each key and value of each friend.
        for (int i = 0; i < friends.Count; i++)
        {
            Dictionary<string, string> friend = Util.getFriend(friends, i);

            foreach (KeyValuePair<string, string> friendDictionary in friend)
            {
                log += "friend: " + i + " -" + friendDictionary.Key + "/" + friendDictionary.Value + "//n";
            }
        }

        Debug.Log("friends finished");
    }

    /// <summary>
    /// After the publish-permission dialog, permissions are read again so the flags reflect what
    /// was granted before cont runs.
    /// </summary>
    void askForPublishPermissions(Action cont, Action contError)
    {
        Debug.Log("Ask4Permission2");
        WAITFORFACEBOOKUI = true;
        FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" }, result =>
        {
            WAITFORFACEBOOKUI = false;
            if (result.Error != null)
            {
                Debug.LogError(result.Error);
                contError();
                return;
            }

            getPermissions(cont, contError);
        });
    }

    /// <summary>
    /// Does nothing when logged out; neither callback runs. Without the publish flag it asks for
    /// that permission first and posts only if the permission query succeeds.
    /// </summary>
    public void postHighScore(int score, Action cont, Action contError)
    {
        if (!FB.IsLoggedIn)
        {
            return;
        }

        Debug.Log("FACEBOOK post high score :" + score);

        if (!permission_publish_actions)
        {
            Debug.Log("WEDONTHAVETHEPERMISSIONTOPUBLISH");

            askForPublishPermissions(() => { postScore2(score, cont); }, contError);

        }
        else
        {
            Debug.Log("WEHAVETHEPERMISSIONTOPUBLISH");
            this.postScore2(score, cont);
        }
    }
    /// <summary>
    /// Posts the score as a string in the score field; cont runs on any response, error included.
    /// </summary>
    private void postScore2(int score, Action cont)
    {
        Debug.Log("post score 2");
        Dictionary<string, string> extraScoreDictionary = new Dictionary<string, string>();
        extraScoreDictionary["score"] = score.ToString();

        FB.API("/me/scores", HttpMethod.POST, delegate (IGraphResult r) { cont(); }, extraScoreDictionary);
    }

}
