/*
 * On entering this application state, opens the main UI window.
 */
using UnityEngine;
using FrameWork;
public class GameStatus : IApplicationStatus {
    public override void OnEnterStatus() {
        OpenUI<MainUiWindow>();
        
    }
}
