/*
 * Settings panel that shows the player's avatar and nickname and two on/off switches for music and
 * sound effects. OnLoad places each switch knob at x = -46 when its saved flag is 0, or at +46
 * otherwise. A click mirrors the knob, writes the matching flag and applies both flags to the
 * sound manager. On close the flags are re-derived from the knob positions, so knob position and
 * saved flag stay in step.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using ALRITRA;
using CatGame;

public class HeadPortraitsPanel : UIPanel
{
    public Image musicToggle;
    public Image soundEffectsToggle;
    public Image headPortraits;
    public GameObject close;
    public Text TextId;

    public GameObject btnmusic;
    public GameObject btnsoundEffects;
    public override void OnLoad()
    {
        base.OnLoad();
        // Flag 0 puts the knob at -46 and anything else at +46; BtnOnClick and onClose rely on
        // exactly these two positions.
        musicToggle.transform.localPosition = (Game.instance.dataService.playerData.music == 0)? new Vector3(-46f, 0, 0) : new Vector3(46f, 0, 0);
        soundEffectsToggle.transform.localPosition = (Game.instance.dataService.playerData.soundEffects == 0) ? new Vector3(-46f, 0, 0) : new Vector3(46f, 0, 0);
        AddClick(close, (go, func) => { onClose(); });
        AddClick(btnmusic, BtnOnClick);
        AddClick(btnsoundEffects, BtnOnClick);
    }
    /// <summary>
    /// Shared by both buttons; go tells them apart, and any button other than btnsoundEffects is
    /// treated as music.
    /// </summary>
    void BtnOnClick(GameObject go, object arg1)
    {
        Debug.Log(go.name);
        // Index 0 is the button's own transform, so [2] is the third transform in depth-first
        // child order, taken as the knob.
        Transform toggle = go.transform.GetComponentsInChildren<Transform>()[2];
        // Negating x swaps the knob between -46 and +46. Example: a knob at -46 moves to +46, the
        // flag becomes 1 and the matching SetX call receives false.
        toggle.localPosition = new Vector3(-toggle.localPosition.x, 0, 0);
        Text text = go.GetComponentInChildren<Text>();
        if (toggle.localPosition.x > 0)
        {
            text.text = "关";
            if (go == btnsoundEffects)
            {
                Game.instance.dataService.playerData.soundEffects = 1;
            }
            else
            {
                Game.instance.dataService.playerData.music = 1;
            }
        }
        else
        {
            text.text = "开";
            if (go == btnsoundEffects)
            {
                Game.instance.dataService.playerData.soundEffects = 0;
            }
            else
            {
                Game.instance.dataService.playerData.music = 0;
            }
        }
        // Both settings are reapplied on every click; flag 0 enables the sound and 1 disables it.
        Game.instance.soundMgr.SetBackgroundMusic(Game.instance.dataService.playerData.music == 0); ;
        Game.instance.soundMgr.SetEffectSound(Game.instance.dataService.playerData.soundEffects == 0); ;
    }

    private void onClose()
    {
        // Any position other than exactly -46 is saved as 1.
        Game.instance.dataService.playerData.music = musicToggle.transform.localPosition.x == -46f?0:1;
        Game.instance.dataService.playerData.soundEffects = soundEffectsToggle.transform.localPosition.x == -46f ?0:1;
        Close(false);
    }

    public override void OnLoadData(params object[] args)
    {
        base.OnLoadData(args);
        
        // The sprite and nickname are only shown when a first argument is passed; a non-Sprite
        // argument leaves the image sprite null.
        if(args.Length!=0&&args[0]!=null)
        {
            headPortraits.sprite = args[0] as Sprite;
            TextId.text = "Id: " + TPGlobalData.userInfo.nickname;
        }
        
        
    }
}
