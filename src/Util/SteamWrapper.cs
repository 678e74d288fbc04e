/*
 * Wraps the Steam user-stats and remote-storage calls behind a singleton that is created on first
 * access. The game calls init once and update every frame. When SteamManager reports that Steam is
 * ready, tryToInitialize requests the current stats and registers the callbacks and call results
 * through which every asynchronous Steam reply arrives. Leaderboard lookups, entry downloads and
 * score uploads each wait in their own FIFO list, and only the head of each list has a Steam call
 * in flight. Each completion handler takes the head off its list and starts the next one.
 * Leaderboard handles are cached by name, so later score, rank and upload requests skip the
 * lookup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Steamworks;
using UnityEngine;

namespace Util
{
    public class SteamWrapper
    {
        // What is the non-entry in the leaderboard
        private static readonly SteamLeaderboard_t NULL_LEADERBOARD = new SteamLeaderboard_t(0);
        private static SteamWrapper InstanceRef_;

        public static SteamWrapper Instance_
        {
            get
            {
                // The instance is built on first access with every flag false and every queue
                // empty, so init must still be called on it before any Steam call does anything.
                if (InstanceRef_ == null)
                {
                    InstanceRef_ = new SteamWrapper();
                }
                return InstanceRef_;
            }
        }

        // These statics are created when the game is loaded into memory, but need to be reset when the game closes
        // the Util assembly is loaded into the compiler in edit mode, whereas the game is not loaded.
        // as such, we need to account for the play mode switch and reset the static here
        // This attribute call for an exact scenario needing to be met: happening after entering play mode
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void ExpPlayModeResetStatics()
        {
            // After this runs, the next Instance_ access builds a fresh wrapper, so init has to be
            // called again for the new session.
            InstanceRef_ = null;
        }

        protected bool steamOverlayActive_;
        /// <summary>
        /// True once RequestCurrentStats has been accepted. While it is false, update keeps
        /// re-requesting stats, and the leaderboard and achievement calls refuse to run.
        /// </summary>
        protected bool hasUserStats_;
        /// <summary>
        /// Set only when the stats-received reply reports success for this app. hasAchievementStats
        /// needs both this and hasUserStats_.
        /// </summary>
        protected bool hasAchievementStats_;
        /// <summary>
        /// Set by setAchievementUnlocked. update clears it only when StoreStats succeeds, so a
        /// failed store is retried on a later frame.
        /// </summary>
        protected bool dirty_;
        /// <summary>
        /// Filled by onLeaderboardFound. A value equal to NULL_LEADERBOARD marks a board that was
        /// looked up but not found.
        /// </summary>
        protected Dictionary<string, SteamLeaderboard_t> steamLeaderboards_ = new Dictionary<string, SteamLeaderboard_t>();
        /// <summary>
        /// Names waiting for FindLeaderboard, in request order. Index 0 is the lookup in flight,
        /// and onLeaderboardFound treats every reply as belonging to that head.
        /// </summary>
        protected List<string> pendingLeaderboards_ = new List<string>();
        /// <summary>
        /// Only the head has been executed. Each later request starts when the reply to the one
        /// before it arrives.
        /// </summary>
        private List<LeaderboardEntryRequest> pendingLeaderboardRequests_ = new List<LeaderboardEntryRequest>();
        private List<LeaderboardScoreUpdate> pendingScoreUploads_ = new List<LeaderboardScoreUpdate>();
        /// <summary>
        /// Callbacks waiting on each leaderboard name while its lookup is pending.
        /// </summary>
        protected Dictionary<string, List<Action<SteamLeaderboard_t, bool>>> steamLeaderboardListeners_ = new Dictionary<string, List<Action<SteamLeaderboard_t, bool>>>();
        // This listener dispatches a bool indicating succcess of fully retrieving achievements, and another boolean indicating if there was an error
        protected EventDispatcher<bool> achievementListeners_ = new EventDispatcher<bool>();
        protected Callback<GameOverlayActivated_t> steamGameOverlay_;
        protected Callback<UserStatsReceived_t> steamUserStatsReceived_;
        protected Callback<UserStatsStored_t> steamUserStatStored_;
        protected Callback<UserAchievementStored_t> steamAchievementStored_;
        /// <summary>
        /// Set binds a CallResult to one API call handle at a time. That is why each request kind
        /// is queued and sent one after another rather than all at once.
        /// </summary>
        protected CallResult<LeaderboardFindResult_t> steamLeaderboardFound_;
        protected CallResult<LeaderboardScoresDownloaded_t> steamScoreDownloaded_;
        protected CallResult<LeaderboardScoreUploaded_t> steamScoreUploaded_;
        protected bool initialized_;
        /// <summary>
        /// Lets builds without Steam skip every Steam call. isInitialized requires this and
        /// initialized_ to both be true.
        /// </summary>
        protected bool integratesSteam_;

        private SteamWrapper() { }

        #region Initialization
        /// <summary>
        /// Records whether Steam is used at all and makes a first attempt to initialize. If
        /// SteamManager is not ready yet, tryToInitialize can be called again later.
        /// </summary>
        public void init(bool integratesSteam)
        {
            integratesSteam_ = integratesSteam;
            tryToInitialize();
        }

        public bool tryToInitialize()
        {
            // Repeated calls do nothing after success, so the callbacks are never registered
            // twice. The return value tells the caller whether initialization has happened.
            if (integratesSteam_ && !initialized_)
            {
                initialized_ = SteamManager.Initialized;
                if (initialized_)
                {
                    // If Steam refuses this request, hasUserStats_ stays false and update keeps
                    // asking until it is accepted.
                    hasUserStats_ = SteamUserStats.RequestCurrentStats();
                    steamGameOverlay_ = Callback<GameOverlayActivated_t>.Create(onGameOverlayActivated);
                    steamUserStatsReceived_ = Callback<UserStatsReceived_t>.Create(onUserStatsReceived);
                    steamUserStatStored_ = Callback<UserStatsStored_t>.Create(onUserStatStored);
                    steamAchievementStored_ = Callback<UserAchievementStored_t>.Create(onAchievementStored);
                    steamLeaderboardFound_ = CallResult<LeaderboardFindResult_t>.Create(onLeaderboardFound);
                    steamScoreDownloaded_ = CallResult<LeaderboardScoresDownloaded_t>.Create(onScoreDownloaded);
                    steamScoreUploaded_ = CallResult<LeaderboardScoreUploaded_t>.Create(onScoreUploaded);
                }
            }
            return initialized_;
        }
        #endregion

        #region Listeners

        private void onGameOverlayActivated(GameOverlayActivated_t callbackInfo)
        {
            // m_bActive is a byte, and any nonzero value counts as the overlay being open.
            if (callbackInfo.m_bActive == 0)
            {
                steamOverlayActive_ = false;
            }
            else
            {
                steamOverlayActive_ = true;
            }
        }

        // https://partner.steamgames.com/doc/api/ISteamUserStats#UserStatsReceived_t
        private void onUserStatsReceived(UserStatsReceived_t callbackInfo)
        {
            // Replies for other app IDs are ignored.
            if (callbackInfo.m_nGameID == SteamUtils.GetAppID().m_AppId)
            {
                if (callbackInfo.m_eResult == EResult.k_EResultOK)
                {
                    hasAchievementStats_ = true;
                    achievementListeners_.dispatch(true, false);
                    DebugConsoleBhv.Instance_.AddMessage("received stats and achievements from steam");
                }
                else
                {
                    achievementListeners_.dispatch(false, false);
                    DebugConsoleBhv.Instance_.AddMessage("received stats failed");
                    // After a failure, stats are requested again at once. hasUserStats_ then
                    // reflects whether that new request was accepted.
                    hasUserStats_ = SteamUserStats.RequestCurrentStats();
                }
            }
        }

        // https://partner.steamgames.com/doc/api/ISteamUserStats#UserStatsStored_t
        private void onUserStatStored(UserStatsStored_t callbackInfo)
        {
            // This handler only logs. dirty_ is cleared by update from StoreStats' return value,
            // not from this reply.
            if (callbackInfo.m_nGameID == SteamUtils.GetAppID().m_AppId)
            {
                if (callbackInfo.m_eResult == EResult.k_EResultOK)
                {
                    DebugConsoleBhv.Instance_.AddMessage("stored stats for steam");
                }
                else
                {
                    DebugConsoleBhv.Instance_.AddMessage("stored stats failed");
                }
            }
        }

        // https://partner.steamgames.com/doc/api/ISteamUserStats#UserAchievementStored_t
        private void onAchievementStored(UserAchievementStored_t callbackInfo)
        {
            if (callbackInfo.m_nGameID == SteamUtils.GetAppID().m_AppId)
            {
                DebugConsoleBhv.Instance_.AddMessage("stored achievement for steam");
            }
            else
            {
                DebugConsoleBhv.Instance_.AddMessage("stored achievements failed");
            }
        }

        // https://partner.steamgames.com/doc/api/ISteamUserStats#LeaderboardFindResult_t
        private void onLeaderboardFound(LeaderboardFindResult_t callbackInfo, bool IOFailure)
        {
            bool found = false;
            // Only one lookup is in flight at a time, so the name taken from the head of
            // pendingLeaderboards_ is the board this reply answers.
            string leaderboardName = ListUtil.Shift(pendingLeaderboards_);
            if (callbackInfo.m_bLeaderboardFound != 0)
            {
                // A board that was not found is cached too, so later requests for that name are
                // answered at once. A lookup that failed to reach Steam is not, so it is made again.
                steamLeaderboards_[leaderboardName] = callbackInfo.m_hSteamLeaderboard;
                found = true;
            }
            else if (!IOFailure)
            {
                steamLeaderboards_[leaderboardName] = NULL_LEADERBOARD;
            }
            // Every caller that asked while the lookup was pending receives the same handle and
            // found flag. The list is then emptied.
            foreach (Action<SteamLeaderboard_t, bool> callback in steamLeaderboardListeners_[leaderboardName])
            {
                callback(callbackInfo.m_hSteamLeaderboard, found);
            }
            steamLeaderboardListeners_[leaderboardName].Clear();

            fetchNextLeaderboard();
        }

        /// <summary>
        /// Holds the arguments of one DownloadLeaderboardEntries call so the request can wait in
        /// pendingLeaderboardRequests_ until it reaches the head. onScoreDownloaded hands the
        /// downloaded entries to callback_.
        /// </summary>
        private class LeaderboardEntryRequest
        {
            public Action<List<LeaderboardEntry_t>> callback_;
            protected SteamLeaderboard_t leaderboard_;
            protected ELeaderboardDataRequest requestType_;
            int rangeStart_;
            int rangeEnd_;
            CallResult<LeaderboardScoresDownloaded_t> callResult_;

            public LeaderboardEntryRequest(SteamLeaderboard_t leaderboard, ELeaderboardDataRequest requestType, int rangeStart, int rangeEnd, CallResult<LeaderboardScoresDownloaded_t> callResult, Action<List<LeaderboardEntry_t>> callback)
            {
                this.leaderboard_ = leaderboard;
                this.requestType_ = requestType;
                this.rangeStart_ = rangeStart;
                this.rangeEnd_ = rangeEnd;
                this.callResult_ = callResult;
                this.callback_ = callback;
            }

            public void executeRequest()
            {
                SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntries(this.leaderboard_, this.requestType_, this.rangeStart_, this.rangeEnd_);
                // Binding the handle to the shared CallResult routes the reply to
                // onScoreDownloaded.
                callResult_.Set(handle);
            }
        }

        private void onScoreDownloaded(LeaderboardScoresDownloaded_t callbackInfo, bool IOFailure)
        {
            List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
            for (int i = 0; i < callbackInfo.m_cEntryCount; i++)
            {
                LeaderboardEntry_t entry;
                SteamUserStats.GetDownloadedLeaderboardEntry(callbackInfo.m_hSteamLeaderboardEntries, i, out entry, null, 0);
                entries.Add(entry);
            }

            // Only the head request has been executed, so this reply answers it.
            LeaderboardEntryRequest request = ListUtil.Shift(pendingLeaderboardRequests_);
            request.callback_(entries);

            // The next request is launched only when one remains, because
            // launchNextLeaderboardRequest reads index 0 without checking the count.
            if (pendingLeaderboardRequests_.Count > 0)
            {
                launchNextLeaderboardRequest();
            }
        }

        /// <summary>
        /// Holds the arguments of one UploadLeaderboardScore call while it waits in
        /// pendingScoreUploads_. It is sent with no score details attached.
        /// </summary>
        private class LeaderboardScoreUpdate
        {
            public Action<bool> callback_;
            protected SteamLeaderboard_t leaderboard_;
            protected ELeaderboardUploadScoreMethod uploadType_;
            protected int score_;
            protected CallResult<LeaderboardScoreUploaded_t> callResult_;

            public LeaderboardScoreUpdate(SteamLeaderboard_t leaderboard, ELeaderboardUploadScoreMethod uploadType, int score, CallResult<LeaderboardScoreUploaded_t> callResult, Action<bool> callback)
            {
                this.leaderboard_ = leaderboard;
                this.uploadType_ = uploadType;
                this.score_ = score;
                this.callResult_ = callResult;
                this.callback_ = callback;
            }

            public void executeRequest()
            {
                SteamAPICall_t handle = SteamUserStats.UploadLeaderboardScore(this.leaderboard_, this.uploadType_, this.score_, null, 0);
                callResult_.Set(handle);
            }
        }

        private void onScoreUploaded(LeaderboardScoreUploaded_t callbackInfo, bool IOFailure)
        {
            LeaderboardScoreUpdate request = ListUtil.Shift(pendingScoreUploads_);
            request.callback_(!IOFailure && callbackInfo.m_bSuccess != 0);

            // Same rule as the entry downloads: the next upload starts only if one is still
            // queued.
            if (pendingScoreUploads_.Count > 0)
            {
                launchNextScoreUpload();
            }
        }
        #endregion

        #region State Accessors

        /// <summary>
        /// In order to allow access to stats, there needs to be a delay. Only after that delay are the stats valid
        /// Adding an action in this manner should allow for proper timing
        /// </summary>
        /// <param name="listener"></param>
        public void addAchievementStatsListener(Action<bool, bool> listener)
        {
            // A listener added after the stats have already arrived is called at once with (true,
            // true). It also stays registered for later dispatches.
            achievementListeners_.addEventListener(listener);
            if (hasAchievementStats_)
            {
                listener(true, true);
            }
        }

        public bool isInitialized()
        {
            return integratesSteam_ && initialized_;
        }

        public bool isOverlayActive()
        {
            return steamOverlayActive_;
        }

        public bool hasAchievementStats()
        {
            return hasUserStats_ && hasAchievementStats_;
        }

        /// <summary>
        /// WARNING this may be too slow to run in mass, as it polls steam, and to check a lot of achievements on a per-frame
        /// basis could be too taxing. As such, DO NOT USE unless achievement is verified to be false
        /// </summary>
        /// <param name="achievementName"></param>
        /// <returns></returns>
        public bool isAchievementUnlocked(string achievementName)
        {
            // Before Steam and stats are ready this returns false, the same as for a locked
            // achievement.
            if (isInitialized() && hasAchievementStats())
            {
                bool unlocked = false;
                SteamUserStats.GetAchievement(achievementName, out unlocked);
                return unlocked;
            }
            return false;
        }

        public string getAchievementDescription(string achievementName)
        {
            if (isInitialized() && hasAchievementStats())
            {
                return SteamUserStats.GetAchievementDisplayAttribute(achievementName, "desc");
            }
            else
            {
                return "";
            }
        }

        public string getAchievementName(uint index)
        {
            if (isInitialized() && hasAchievementStats())
            {
                return SteamUserStats.GetAchievementName(index);
            }
            return "";
        }

        public void setAchievementUnlocked(string achievementName)
        {
            if (isInitialized() && hasAchievementStats())
            {
                // SetAchievement changes only the local stats. Setting dirty_ makes the next
                // update call StoreStats to send them.
                SteamUserStats.SetAchievement(achievementName);
                dirty_ = true;
            }
        }

        /// <summary>
        /// Resets the user's stats on Steam, and locks every achievement when includingAchievements is set.
        /// </summary>
        /// <param name="includingAchievements"></param>
        public void resetAllStats(bool includingAchievements)
        {
            if (isInitialized() && hasAchievementStats())
            {
                SteamUserStats.ResetAllStats(includingAchievements);
            }
        }

        public bool canUseCloud()
        {
            // Cloud use needs Steam integration, and the cloud must be enabled both for the app
            // and for the user's account.
            return isInitialized() && SteamRemoteStorage.IsCloudEnabledForApp() && SteamRemoteStorage.IsCloudEnabledForAccount();
        }

        public bool cloudFileExists(string filePath)
        {
            return canUseCloud() && SteamRemoteStorage.FileExists(filePath);
        }

        public string getCloudFileContent(string filePath)
        {
            if (canUseCloud())
            {
                // The whole file is read into a buffer of its reported size and decoded as UTF-8.
                int fileSize = SteamRemoteStorage.GetFileSize(filePath);
                byte[] bytes = new byte[fileSize];
                SteamRemoteStorage.FileRead(filePath, bytes, fileSize);
                return Encoding.UTF8.GetString(bytes);
            }
            return "";
        }

        public bool writeCloudFileContent(string filePath, string fileContent)
        {
            if (canUseCloud())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(fileContent);
                return SteamRemoteStorage.FileWrite(filePath, bytes, bytes.Length);
            }
            return false;
        }

        public void writeAsyncCloudFileContent(string filePath, string fileContent)
        {
            if (canUseCloud())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(fileContent);
                SteamAPICall_t apiCall = SteamRemoteStorage.FileWriteAsync(filePath, bytes, (uint)bytes.Length);
            }
        }
        #endregion
        #region Leaderboard Accessors
        /// <summary>
        /// Gives onFoundLeaderboard a handle and a found flag, either at once from the cache or
        /// after FindLeaderboard replies. Callers asking for the same name while its lookup is
        /// pending share that single lookup.
        /// </summary>
        private void getLeaderboard(string leaderboardName, Action<SteamLeaderboard_t, bool> onFoundLeaderboard)
        {
            if (steamLeaderboards_.ContainsKey(leaderboardName))
            {
                onFoundLeaderboard(steamLeaderboards_[leaderboardName], steamLeaderboards_[leaderboardName] != NULL_LEADERBOARD);
            }
            else
            {
                if (!steamLeaderboardListeners_.ContainsKey(leaderboardName))
                {
                    steamLeaderboardListeners_[leaderboardName] = new List<Action<SteamLeaderboard_t, bool>>();
                }
                steamLeaderboardListeners_[leaderboardName].Add(onFoundLeaderboard);

                if (!pendingLeaderboards_.Contains(leaderboardName))
                {
                    pendingLeaderboards_.Add(leaderboardName);
                    // A count of 1 means no lookup was in flight, so this one starts now.
                    // Otherwise onLeaderboardFound starts it once the names ahead of it finish.
                    if (pendingLeaderboards_.Count == 1)
                    {
                        fetchNextLeaderboard();
                    }
                }
            }
        }

        private void fetchNextLeaderboard()
        {
            // The head name is looked up but not removed here. onLeaderboardFound removes it when
            // the reply comes in.
            if (pendingLeaderboards_.Count > 0)
            {
                SteamAPICall_t handle = SteamUserStats.FindLeaderboard(pendingLeaderboards_[0]);
                steamLeaderboardFound_.Set(handle);
            }
        }

        /// <summary>
        /// Its first parameter is bound in advance so that it matches getLeaderboard's (handle,
        /// found) callback. The range 0 to 0 around the user asks for the user's own entry, and a
        /// missing board gives the callback null.
        /// </summary>
        private void getPlayerEntryAsync(Action<List<LeaderboardEntry_t>> callback, SteamLeaderboard_t leaderboard, bool foundLeaderboard)
        {
            if (foundLeaderboard)
            {
                pendingLeaderboardRequests_.Add(new LeaderboardEntryRequest(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 0, 0, steamScoreDownloaded_, callback));
                if (pendingLeaderboardRequests_.Count == 1)
                {
                    launchNextLeaderboardRequest();
                }
            }
            else
            {
                callback(null);
            }
        }

        private void launchNextLeaderboardRequest()
        {
            pendingLeaderboardRequests_[0].executeRequest();
        }

        /// <summary>
        /// Chains three steps: the leaderboard lookup, the download of the user's entry, then
        /// getScoreAsync reading the score. When Steam or stats are not ready, -1 is reported at
        /// once.
        /// </summary>
        public void getScore(string leaderboardName, Action<int> scoreCallback)
        {
            if (isInitialized() && hasUserStats_)
            {
                Action<List<LeaderboardEntry_t>> getScoreCallback = FunctionUtil.BindLast<List<LeaderboardEntry_t>, Action<int>>(getScoreAsync, scoreCallback);
                getLeaderboard(leaderboardName, FunctionUtil.BindFirst<Action<List<LeaderboardEntry_t>>, SteamLeaderboard_t, bool>(getPlayerEntryAsync, getScoreCallback));
            }
            else
            {
                scoreCallback(-1);
            }
        }

        private void getScoreAsync(List<LeaderboardEntry_t> entries, Action<int> scoreCallback)
        {
            // A missing board or an empty download gives 0, unlike the -1 that getScore reports
            // when Steam is not ready.
            int score = 0;
            if (entries != null && entries.Count > 0)
            {
                score = entries[0].m_nScore;
            }
            scoreCallback(score);
        }

        public void getRank(string leaderboardName, Action<int> rankCallback)
        {
            if (isInitialized() && hasUserStats_)
            {
                Action<List<LeaderboardEntry_t>> getRankCallback = FunctionUtil.BindLast<List<LeaderboardEntry_t>, Action<int>>(getRankAsync, rankCallback);
                getLeaderboard(leaderboardName, FunctionUtil.BindFirst<Action<List<LeaderboardEntry_t>>, SteamLeaderboard_t, bool>(getPlayerEntryAsync, getRankCallback));
            }
            else
            {
                rankCallback(-1);
            }
        }

        private void getRankAsync(List<LeaderboardEntry_t> entries, Action<int> rankCallback)
        {
            // A missing board or no entry for the user gives -1.
            int rank = -1;
            if (entries != null && entries.Count > 0)
            {
                rank = entries[0].m_nGlobalRank;
            }
            rankCallback(rank);
        }

        /// <summary>
        /// Runs getRank, then divides the zero-based rank by the board's entry count. For example,
        /// rank 1 of 200 gives 0.0 and rank 51 gives 0.25. Any failure gives -1.
        /// </summary>
        public void getRankPercentage(string leaderboardName, Action<float> callback)
        {
            if (isInitialized() && hasUserStats_)
            {
                Action<Action<float>, string, int> getRankPercentageCallback = getRankPercentageAsync;
                getRank(leaderboardName, FunctionUtil.BindFirst(getRankPercentageCallback, callback, leaderboardName));
            }
            else
            {
                callback(-1);
            }
        }

        private void getRankPercentageAsync(Action<float> rankPercentageCallback, string leaderboardName, int position)
        {
            if (steamLeaderboards_.ContainsKey(leaderboardName))
            {
                // A -1 from getRankAsync is passed on as -1 instead of being divided.
                if (position < 0)
                {
                    rankPercentageCallback(-1);
                    return;
                }

                rankPercentageCallback((position - 1) / (float)SteamUserStats.GetLeaderboardEntryCount(steamLeaderboards_[leaderboardName]));
            }
            else
            {
                rankPercentageCallback(-1);
            }
        }

        // Note that this may take a while, so if the score isn't needed immediately, wait until we're done
        // This version does not do anything to update the score in the local state
        public void setScore(string leaderboardName, int score, Action<bool> onScoreUploaded)
        {
            // Resolves the board first, then setScoreAsync queues the upload. False is reported at
            // once when Steam or stats are not ready.
            if (isInitialized() && hasUserStats_)
            {
                Action<int, Action<bool>, SteamLeaderboard_t, bool> setScoreCallback = setScoreAsync;
                getLeaderboard(leaderboardName, FunctionUtil.BindFirst<int, Action<bool>, SteamLeaderboard_t, bool>(setScoreCallback, score, onScoreUploaded));
            }
            else
            {
                onScoreUploaded(false);
            }
        }

        private void setScoreAsync(int score, Action<bool> onScoreUploaded, SteamLeaderboard_t leaderboard, bool foundLeaderboard)
        {
            if (foundLeaderboard)
            {
                // KeepBest makes Steam keep the stored score if it is already better than the new
                // one.
                pendingScoreUploads_.Add(new LeaderboardScoreUpdate(leaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, steamScoreUploaded_, onScoreUploaded));
                if (pendingScoreUploads_.Count == 1)
                {
                    launchNextScoreUpload();
                }
            }
            else
            {
                onScoreUploaded(false);
            }
        }

        private void launchNextScoreUpload()
        {
            pendingScoreUploads_[0].executeRequest();
        }
        #endregion
        #region Update

        /// <summary>
        /// Until a stats request is accepted, each call retries it. Once stats exist, each call
        /// pushes any pending achievement changes.
        /// </summary>
        public void update(float elapsedTime)
        {
            if (isInitialized())
            {
                if (hasUserStats_)
                {
                    if (dirty_)
                    {
                        // dirty_ stays true when StoreStats fails, so the store is tried again
                        // next frame.
                        dirty_ = !SteamUserStats.StoreStats();
                    }
                }
                else
                {
                    hasUserStats_ = SteamUserStats.RequestCurrentStats();
                }
            }
        }
        #endregion
    }
}
