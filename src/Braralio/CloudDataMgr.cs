/*
 * Mirrors the player's account between the in-memory Global.account and a JSON string kept in
 * cloud key-value storage under one key, and shows both copies side by side on a panel. Enabling
 * the panel fills the current-side texts. Once the platform user is authenticated, authenticating
 * first if needed, it reads and parses the cloud copy into the cloud-side texts. Disabling the
 * panel clears the cloud side. Saving serialises Global.account and rewrites the key; loading
 * parses the cached cloud string, saves it and reloads scene 0, so it depends on an earlier
 * successful cloud read.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;

namespace Braralio
{
    //features of cloud data move
    //1 save UserData to CloudData (account the most important info)
    //2 load UserData from CloudData
    //3 show CloudData on Panel


    public class CloudDataMgr : MonoBehaviour
    {
        public GameObject saveRunBtn;
        public GameObject saveConfirmPnl;
        public GameObject saveCompletePnl;
        public GameObject loadRunBtn;
        public GameObject pnlLogin;

        public Text loginID;
        public Text cloudGold;
        public Text cloudGem;

        public Text cloudCat1Name;
        public Text cloudCat1LV;

        public Text cloudUserName;

        public Text curGold;
        public Text curGem;

        public Text curCat1Name;
        public Text curCat1LV;

        public Text curUserName;

        /// <summary>
        /// Last string read from the cloud key. It is null until TempCloudInfoDataMake runs while
        /// authenticated, and TempCloudDataClear sets it back to null; Update and LoadFromCloud
        /// both rely on it.
        /// </summary>
        string cloudAccountJson;
        string curAccountJson;
        static bool CloudSaveState;
        static bool CloudSaveCheckStart = false;


        // Use this for initialization
        void Start()
        {
            NPBinding.CloudServices.Initialise();
        }

        //panel on
        //user Data Make
        private void OnEnable()
        {
            {
                Debug.Log("onEnable");

                // Runs on every activation, so both columns are rebuilt each time the panel opens.
                CloudPanelOpened();
            }

        }

        //panel off
        //user data clear
        private void OnDisable()
        {
            Debug.Log("onDisable");
            // Dropping the cached JSON makes the next open read the cloud again, and lets Update's
            // null check fire again meanwhile.
            TempCloudDataClear();
        }

        void Update()
        {

            // While no cloud JSON is cached, the cloud read is retried every frame and the load
            // button stays hidden; EnableCloudBtns is what shows it again.
            if (cloudAccountJson == null)
            {
                TempCloudInfoDataMake();
                loadRunBtn.SetActive(false);
            }

            if (!Social.localUser.authenticated)
            {
                saveRunBtn.SetActive(false);
            }
        }

        IEnumerator CloudSaveCheck()
        {
            yield return new WaitForSeconds(3f);
            TempCloudInfoDataMake();
        }

        //Cloud Login

        public void SignIn()
        {
            // Authentication is asynchronous, so the login label changes only inside the callback,
            // and it is cleared on failure.
            Social.localUser.Authenticate(success =>
            {
                if (success)
                {
                    loginID.text = Social.localUser.userName;
                    loginID.text = NPBinding.GameServices.LocalUser.Name;
                }
                else
                {
                    loginID.text = null;
                }
            });
        }

        public void CloudPanelOpened()
        {


            // The current-side texts do not depend on login, so they are filled even if
            // authentication later fails.
            TempCurrentInfoDataMake();

            Debug.Log(Social.localUser.authenticated);
            // When not yet authenticated, the cloud is read only in the success callback; failure
            // hides the save, load and login controls instead.
            if (Social.localUser.authenticated == false)
            {
                Social.localUser.Authenticate((success) =>
                {
                    if (success == true)
                    {
                        TempCloudInfoDataMake();
                        Debug.Log("login");
                    }
                    else
                    {
                        Debug.Log("login fail");
                        DisableCloudBtns();
                    }
                });
            }

            else
            {
                TempCloudInfoDataMake();
            }
        }

        public void TempCurrentInfoDataMake()
        {

            curGold.text = Global.account.money.gold.ToString();
            curGem.text = Global.account.money.gem.ToString();

            curCat1Name.text = Global.account.house.braralio[0].GetCatName();

            curCat1LV.text = Global.account.house.braralio[0].level.ToString();

            curUserName.text = Global.account.hall.playerName;

        }

        public void TempCloudInfoDataMake()
        {
            // Without authentication nothing is read and cloudAccountJson stays null, which keeps
            // Update retrying.
            if (Social.localUser.authenticated == true)
            {
                cloudAccountJson = NPBinding.CloudServices.GetString("CatsMeowTown_userdata");
                var loadedAccInfo = JsonUtility.FromJson<AccountInfo>(cloudAccountJson);

                // Texts are written only when parsing produced an object; otherwise the cloud
                // column keeps whatever it showed before.
                if (loadedAccInfo != null)
                {
                    loginID.text = Social.localUser.userName;

                    cloudGold.text = loadedAccInfo.money.gold.ToString();
                    cloudGem.text = loadedAccInfo.money.gem.ToString();

                    // Index 0 assumes both accounts hold at least one cat. An empty stored name
                    // falls back to the local first cat's display name, while the level still
                    // comes from the cloud copy.
                    if (loadedAccInfo.house.braralio[0].name == string.Empty)
                    {
                        cloudCat1Name.text = Global.account.house.braralio[0].GetCatName();
                    }
                    else
                    {
                        cloudCat1Name.text = loadedAccInfo.house.braralio[0].name;
                    }

                    cloudCat1LV.text = loadedAccInfo.house.braralio[0].level.ToString();

                    cloudUserName.text = loadedAccInfo.hall.playerName;
                }
            }
        }

        public void TempCloudDataClear()
        {
            cloudAccountJson = null;

            cloudGold.text = null;
            cloudGem.text = null;

            cloudCat1Name.text = null;
            cloudCat1LV.text = null;
            cloudUserName.text = null;
        }

        //Cloud Btn Disable
        public void DisableCloudBtns()
        {
            saveRunBtn.SetActive(false);
            loadRunBtn.SetActive(false);
            pnlLogin.SetActive(false);
        }


        public void EnableCloudBtns()
        {
            saveRunBtn.SetActive(true);
            loadRunBtn.SetActive(true);
            pnlLogin.SetActive(true);
        }

        //save to Cloud

        public void SaveToCloud()
        {
            // The whole account is written as pretty-printed JSON; the key is removed and then set
            // again with the new string.
            var CloudData = JsonUtility.ToJson(Global.account, true);
            NPBinding.CloudServices.RemoveKey("CatsMeowTown_userdata");
            NPBinding.CloudServices.SetString("CatsMeowTown_userdata", CloudData);

            TempCurrentInfoDataMake();
            // Reading back right after the write refreshes both the cloud column and
            // cloudAccountJson from what was just stored, and that string is what LoadFromCloud
            // parses.
            TempCloudInfoDataMake();
            CloudData = null;

            saveCompletePnl.SetActive(true);


        }


        public void LoadFromCloud()
        {
            // Parses the string cached by the last cloud read instead of fetching again, calls
            // Save on the result, then loads scene index 0.
            var loadedAccInfo = JsonUtility.FromJson<AccountInfo>(cloudAccountJson);
            loadedAccInfo.Save();
            SceneManager.LoadScene(0);
        }


        //test func
        private void SignOutPlayer()
        {
            // Signs the native plugin's local user out and logs whether the request succeeded.
            NPBinding.GameServices.LocalUser.SignOut((_success, _error) =>
                {
                    if (_success)
                        Debug.Log("Local user is signed out successfully!");
                    else
                        Debug.Log("Request to signout local user failed.");
                });
        }
    }
}
