/*
 * Base for items the hero triggers by hand, limited by the hero's cooldown.
 */
using UnityEngine;

public abstract class ActiveItem : Item
{
    public AudioClip soundEffect;
    public bool loopSoundEffect;

    public float LastTrigger { get; set; }

    public new ActiveItemConfig ItemConfig
    {
        get { return (ActiveItemConfig)base.ItemConfig; }
        set { base.ItemConfig = value; }
    }

    public abstract void TriggerUltimate();

    public virtual void onAwake()
    {

    }

    void Awake()
    {
        onAwake();
    }

    public override void Looted()
    {
        base.Looted();
        GameController.Instance.musicMixerGroup.audioMixer.SetFloat("MusicVolume", ApplicationModel.Settings.MusicVolume);
        SoundEffectsHandler.Instance.audioSource.loop = loopSoundEffect;
        SoundEffectsHandler.Instance.audioSource.clip = soundEffect;
        // ItemConfig must be an ActiveItemConfig, or the cast throws.
        HeroController.Instance.CoolDown.BaseAmount = this.ItemConfig.Cooldown;
    }

    public bool Trigger()
    {
        if (IsTriggerable())
        {
            LastTrigger = Time.time;
            TriggerUltimate();
            return true;
        }

        return false;
    }

    public virtual bool IsTriggerable()
    {
        // Ready if the item was never triggered or if the cooldown has passed. For example,
        // LastTrigger 10 and CoolDown.Amount 5 make it ready from time 15.
        return LastTrigger == 0 || LastTrigger + HeroController.Instance.CoolDown.Amount <= Time.time;
    }

    public virtual void ReplaceOther(float lastTrigger)
    {
        LastTrigger = lastTrigger;
    }
}
