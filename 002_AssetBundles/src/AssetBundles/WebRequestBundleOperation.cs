/*
 * Downloads an asset bundle through a UnityWebRequest and turns the result into either a loaded
 * bundle or error text. The constructor sends the request at once. IsReady2 adds Time.deltaTime to
 * stall timers and aborts the request once they pass limits built from SceneLoadOperation's static
 * timing values. StartOperation then reads the error or the bundle and disposes the request. The
 * common bundle uses its own limits and writes shared SceneLoadOperation state, so operations
 * running together can affect each other through those statics.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace AssetBundles
{
    // Remote asset bundle load operation.
    public class WebRequestBundleOperation : AssetBundleWaitOperation
    {
        UnityWebRequest m_Request = null;
        AsyncOperation m_Operation = null;
        string m_AssetBundleName = null;
        /// <summary>
        /// The flag only moves forward: 0 to 1 on the first abort, then 1 to 2 once a wider limit
        /// passes. At 2, StartOperation keeps the ResultText set in IsReady2 instead of the request
        /// error.
        /// </summary>
        int m_abortFlag = 0;		//0 running, 1 abort and retry, 2 abort (donot retry) 
        bool m_isCommon = false;	//whether or not this is a common bundle

        public WebRequestBundleOperation(string assetBundleName, UnityWebRequest request)
            : base(assetBundleName)
        {
            // A request with a different download handler is also rejected, because StartOperation
            // casts the handler to DownloadHandlerAssetBundle.
            if (request == null || !(request.downloadHandler is DownloadHandlerAssetBundle))
                throw new ArgumentNullException("request");
            // This holds the request URL, not the name passed in, and GetOperationName returns it.
            m_AssetBundleName = request.url;
            m_Request = request;
            m_Operation = request.SendWebRequest();
            //check if it is a common bundle
            if (assetBundleName.Equals(AnthologyId.Common.ToString()))
                m_isCommon = true;
            else
                m_isCommon = false;
        }

        protected override bool IsReady2 { get { 
			bool ret = (m_Operation == null) || m_Operation.isDone || !string.IsNullOrEmpty(m_Request.error);
		
			if (!ret){
				float delta = Mathf.Abs (m_Request.downloadProgress - Progress);
				// LastUpdateTime counts time while nothing has arrived at all and resets as soon
				// as any progress shows.
				if (m_Request.downloadProgress < 0.00001f) {
					LastUpdateTime += Time.deltaTime;
				} else {
					LastUpdateTime = 0;
				}
				// Timeout counts time while progress is unchanged since the previous call. For
				// example, 0.4 twice in a row adds deltaTime, while 0.4 then 0.41 resets it to 0.
				if (m_Request.downloadProgress < 1f && delta < 0.00001f) {
					Timeout += Time.deltaTime;
				} else {
					Timeout = 0;
				}

				Progress = m_Request.downloadProgress;
				//only for common bundle
				if (m_isCommon && GameBalanceConfig.Instance.IsEcfec2Set ())
				{
				    // This is the first stage: any of the three timers passing its limit triggers
				    // a single abort.
				    if (StartTime >= SceneLoadOperation.SixSecondDelay + SceneLoadOperation.MinimumDelay ||
					    Timeout >= SceneLoadOperation.FiveSecondDelay + SceneLoadOperation.MinimumDelay || 
					    LastUpdateTime >= SceneLoadOperation.FourSecondDelay + SceneLoadOperation.MinimumDelay) {
						if (m_abortFlag == 0) {
							m_abortFlag = 1;
							// Raising the shared MinimumDelay pushes both stages' limits later for
							// every common operation that reads it.
							SceneLoadOperation.MinimumDelay += SceneLoadOperation.ThreeSecondDelay;
							SceneLoadOperation.IsLoading = true;
							SceneLoadOperation.ActiveCount += 1;
							m_Request.Abort ();
							// This returns false right after the abort, so completion is seen on a
							// later call.
							return ret;
						}
					}
					// The second stage sits TwoSecondDelay beyond the first limits. It applies
					// only after an abort and forces completion with failure text.
					if (StartTime >= SceneLoadOperation.SixSecondDelay + SceneLoadOperation.MinimumDelay + SceneLoadOperation.TwoSecondDelay ||
					    Timeout >= SceneLoadOperation.FiveSecondDelay + SceneLoadOperation.MinimumDelay + SceneLoadOperation.TwoSecondDelay ||
					    LastUpdateTime >= SceneLoadOperation.FourSecondDelay + SceneLoadOperation.MinimumDelay + SceneLoadOperation.TwoSecondDelay){
						if (m_abortFlag > 0) {
							m_abortFlag = 2;
						ResultText = "m_abortFlag = 2";
						ret = true;
						}
					}
				}
				else {
				// AllowActivation is set when a non-common bundle fails in StartOperation, so one
				// failure makes the other non-common downloads abort here.
				if (StartTime >= SceneLoadOperation.MaxWaitTime || Timeout >= SceneLoadOperation.ShortTimeout || SceneLoadOperation.AllowActivation) {
							if (m_abortFlag == 0) {
								m_abortFlag = 1;
								m_Request.Abort ();
								return ret;
							}
						}
				if (StartTime >= SceneLoadOperation.MaxWaitTime + SceneLoadOperation.HalfMinuteDelay || Timeout >= SceneLoadOperation.ShortTimeout + SceneLoadOperation.HalfMinuteDelay) {
							if (m_abortFlag > 0) {
								m_abortFlag = 2;
								ResultText = "m_abortFlag = 2";
								ret = true;
							}
						}
					}
				}
			

			return ret;
		} 
		}
        public override bool IsReady()
        {
            return false;
        }

        protected override void StartOperation()
        {
            // At flag 2, the forced text is kept so the operation counts as failed even when the
            // request reports no error.
            if (m_abortFlag != 2)
                ResultText = m_Request.error;
            if (!string.IsNullOrEmpty(ResultText))
            {
                m_Request.Dispose();
                m_Request = null;
                m_Operation = null;

                if (!m_isCommon) {
                    SceneLoadOperation.AllowActivation = true;
                }
                return;
            }

            //to record download quality level by elapsed time
            if (m_isCommon && GameBalanceConfig.Instance.IsEncryptionEnabled ()) {
                // As an example, StartTime 0.5 gives high, while exactly 3.0 gives low because the
                // test is strict.
                if (StartTime < 0.25f)
                    SceneLoadOperation.State = DeviceTier.ultra;
                else if (StartTime < 1f)
                    SceneLoadOperation.State = DeviceTier.high;
                else if (StartTime < 3f)
                    SceneLoadOperation.State = DeviceTier.mid;
                else
                    SceneLoadOperation.State = DeviceTier.low;
                SceneLoadOperation.IsSceneLoaded = true;
            }

            AssetBundle bundle = ((DownloadHandlerAssetBundle)m_Request.downloadHandler).assetBundle;

            // A missing bundle becomes error text rather than an exception.
            if (bundle == null)
            {
                ResultText = string.Format("{0} is not a valid asset bundle.", BundleName);
            }
            else
            {
                LoadedBundle = new AssetBundleHolder(bundle);
            }

            m_Request.Dispose();
            m_Request = null;

            m_Operation = null;
        }

        public override string GetStatusText()
        {
            return GetOperationName();
        }

        public override string GetOperationName()
        {
            return m_AssetBundleName;
        }
    }
}// namespace AssetBundles
