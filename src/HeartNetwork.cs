/*
 * Heartbeat type with nothing added to HeartBeatBase, passed to InitHeartBeat on connect.
 */
using FrameWork;
using UnityEngine;

public class HeartNetwork : HeartBeatBase {
   
}
