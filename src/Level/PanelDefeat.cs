/*
 * Runs the defeat screen. show puts the level into GAME_OVER and hides its UI, laser and bottom
 * menus. Outside challenges, it copies the rash counts and defeat tower points into the save. It
 * then slides the panel in after a one-second delay, playing the loss sound as the slide starts
 * and saving progress when it ends. The Quit and Restart handlers are added in show, and either
 * click removes both before acting.
 */
using UnityEngine;
using Holoville.HOTween;

public class PanelDefeat : MonoBehaviour
{
    public exSpriteFont txtPoints;
    public exButtonText btQuit;
    public exButtonText btRestart;
    Level level;
    public void show(Level level)
    {
        this.level = level;
        level.state = GameState.GAME_OVER;
        level.disableGUI();
        level.showLevelWaveText();
        level.hideLaser();

        btQuit.onClick += btQuitPanDefeatClick;
        btRestart.onClick += btRestartPanDefeatClick;

        if(!level.levelManager.isChallenge)
        {
            Saves.curSaves.rashCount1 = level.rashCount1;
            Saves.curSaves.rashCount2 = level.rashCount2;
            Saves.curSaves.rashCount3 = level.rashCount3;
            Saves.curSaves.towerPoints[Level.levelIndex] += level.levelManager.towerPointsDefeat;
        }
        Achivements.instance.Update();
        // This counts only achievement points gained since totalAchBefore: a total of 30 against
        // 25 before adds 5 to the shown figure. totalAchBefore then advances, so the next defeat
        // does not count them again.
        int totalPointsAch = Saves.curSaves.totalTowerPointsAch() - level.totalAchBefore;
        level.totalAchBefore = Saves.curSaves.totalTowerPointsAch();
        txtPoints.text = "+" + (level.levelManager.towerPointsDefeat + totalPointsAch).ToString();
        Vector3 toP = new Vector3(0, -20, -80);
        HOTween.To(transform, 1.0f, new TweenParms().Prop("localPosition", toP).Ease(EaseType.EaseOutBack)
                   .OnComplete(level.saveProgress).Delay(1.0f).OnStart(makeGameOverOnStart));
        level.bottomMenu.hideAll();
        level.bottomMenuUpgr.hideAll();
        // Music is muted now and restored by makeGameOverOnStart when the delayed slide begins.
        SoundManager.muteSmooth();
    }

    void makeGameOverOnStart()
    {
        SoundManager.playLose();
        SoundManager.restoreSmooth();
    }

    void btQuitPanDefeatClick(object sender, System.EventArgs e)
    {
        // Both handlers are removed so the next show subscribes each exactly once.
        btQuit.onClick -= btQuitPanDefeatClick;
        btRestart.onClick -= btRestartPanDefeatClick;
        level.quit();
    }

    void btRestartPanDefeatClick(object sender, System.EventArgs e)
    {
        btQuit.onClick -= btQuitPanDefeatClick;
        btRestart.onClick -= btRestartPanDefeatClick;
        level.restartLevel();
    }
}
