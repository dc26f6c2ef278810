/*
 * Logs Wwise (Ak) event callbacks to the Unity console, branching on the callback type each
 * message carries. Plain notifications log a fixed line: end of event, music start, and music sync
 * entry, exit and grid points. Marker, duration and user-cue callbacks also read the type-specific
 * info object for its label, its estimated duration in milliseconds or its cue name. Callback
 * types not listed fall to the default branch and log nothing.
 */
using UnityEngine;

public class AudioCallback : MonoBehaviour {

	public void AkEventCallbackHandler (AkEventCallbackMsg msg) {
        AkCallbackType callbackType = msg.type;
        switch(callbackType){
            case AkCallbackType.AK_EndOfEvent:
                Debug.Log("AkCallbackType 事件结束");
                break;
            case AkCallbackType.AK_Marker:
                // The info payload differs per callback type, so each branch casts msg.info to the
                // class matching its case before reading the extra field.
                AkMarkerCallbackInfo markerCallbackInfo =  msg.info as AkMarkerCallbackInfo;
                Debug.Log("AkCallbackType wav标记（字幕） " + markerCallbackInfo.strLabel);
                break;
            case AkCallbackType.AK_Duration:
                AkDurationCallbackInfo durationCallbackInfo =  msg.info as AkDurationCallbackInfo;
                Debug.Log("AkCallbackType 长度 " + durationCallbackInfo.fEstimatedDuration+" ms");
                break;
            case AkCallbackType.AK_MusicPlayStarted:
                Debug.Log("AkCallbackType 开始播放音乐");
                break;
            case AkCallbackType.AK_MusicSyncEntry:
                Debug.Log("AkCallbackType 音乐进入点");
                break;
            case AkCallbackType.AK_MusicSyncExit:
                Debug.Log("AkCallbackType 音乐退出点");
                break;
            case AkCallbackType.AK_MusicSyncGrid:
                Debug.Log("AkCallbackType 音乐网格");
                break;
            case AkCallbackType.AK_MusicSyncUserCue:
                AkMusicSyncCallbackInfo musicSyncCallbackInfo =  msg.info as AkMusicSyncCallbackInfo;
                Debug.Log("AkCallbackType 音乐自定义触发 " + musicSyncCallbackInfo.userCueName);
                break;
            default:
                break;
        }
    }
}
