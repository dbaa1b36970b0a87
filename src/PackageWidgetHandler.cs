/*
 * Drives one package button in the package list. SetData shows a new-package badge until a
 * PlayerPrefs key named after the package exists, unlocks a locked package when it has no unlock
 * condition or the condition is met, and then picks fonts, sprites, icons and the clear count from
 * lock, premium and clear state. Clear and unlock celebrations are coroutines that run once,
 * guarded by record flags saved right after they start. A click notifies the scene root and clears
 * both the new badge and the new-unlock flag.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;
using Holoville.HOTween;
using PriveLio;

public class PackageWidgetHandler : MonoBehaviour, IHandlerBase, IWidget
{
    GameObject parent;

    public Data.Package data;

    public tk2dTextMesh name;
    public tk2dTextMesh desc;
    public tk2dTextMesh clearText;
    public tk2dSprite clearbg;

    public tk2dSprite sprite;
    public tk2dSprite icon;
	public tk2dSprite icon2;

    public GameObject textLocked;
	public GameObject noti;
	public GameObject iapLock;

	public tk2dTextMesh starCount;
	public GameObject badge;

	public ParticleSystem crossParticle;

	public tk2dFontData pinkFont;
	public tk2dFontData greyFont;
	public tk2dFontData violetFont;

	/// <summary>
	/// Package names that get the new badge, matched exactly against data.name.
	/// </summary>
	string[] newPackage = { "7Mania" };

	bool isNew = false;

    public void SetData(Data.Package _data)
    {
        data = _data;

		// Gives -1 when the package name is not in newPackage.
		int index = System.Array.FindIndex (newPackage, item => item.Equals(data.name));

		// The badge stays visible until OnClick_Self writes a PlayerPrefs key equal to the package
		// name.
		if ((index >= 0) && (!PlayerPrefs.HasKey (data.name))) { 
			isNew = true;
			badge.SetActive(true);
		}else{
			isNew = false;
			badge.SetActive(false);
		}

        if(data.record.isLocked)
		{
			desc.font = greyFont;			

            // A package with no unlock condition is unlocked without setting isNewUnlock, so no
            // noti or unlock animation follows.
            if(data.unLockCondition == null)
            {
                data.record.isLocked = false;
                data.SaveContext();
            }
            else if(UnLockReporter.IsSatisfy(data))
            {
                
                // When the condition is met, isNewUnlock is also set; this later drives the lock
                // icon, the noti and UnLockAnimation.
                data.record.isLocked = false;
                data.record.isNewUnlock = true;
                data.SaveContext();
            }
        }

		// Locked text is grey; otherwise a premium package (iap present) uses violet and a basic
		// one uses pink.
		desc.font = data.record.isLocked == true ? greyFont : data.iap != null ? violetFont : pinkFont;
		clearText.font = data.iap != null ? violetFont : pinkFont;

        textLocked.SetActive(false);
		iapLock.SetActive (false);

        clearText.gameObject.SetActive(true);

        // Shrinks the clear count to 0.75 scale for 100 or more levels, where text such as 100/100
        // is wider.
        if (data.levels.Length >= 100)
        {
            clearText.gameObject.transform.localScale = Vector3.one * 0.75f;
        }
        else
        {
            clearText.gameObject.transform.localScale = Vector3.one;
        }

        sprite.spriteName = data.iap != null ? "btn_package_premium" : "btn_package_basic";
        clearbg.spriteName = data.iap != null ? "bg_package_premium_count" : "bg_package_basic_count";

        // Both icons are reset to hidden and unit scale because a clear or unlock tween may have
        // left them at zero scale.
        icon.gameObject.SetActive(false);
		icon2.gameObject.SetActive(false);

        icon.gameObject.transform.localScale = Vector3.one;
		icon2.gameObject.transform.localScale = Vector3.one;

        if (data.record.isLocked)
        {
            // A locked premium package shows the iap lock with unLockTarget as its text; a locked
            // basic one shows the plain locked label.
            if (data.iap != null)
            {
                iapLock.SetActive(true);

                starCount.text = data.unLockTarget;
                starCount.Commit();
                
            }else{
                textLocked.SetActive(true);
            }

            clearText.gameObject.SetActive(false);

            sprite.spriteName = "btn_package_lock";
            clearbg.spriteName = "bg_package_locked_count";

            icon.gameObject.SetActive(true);
            icon.spriteName = "icon_locked";
            
        }
		else if (data.record.isClear)
		{
			// When cleared, the crown in icon2 is shown; icon gets the crown sprite but stays
			// hidden from the reset above.
			icon2.gameObject.SetActive(true);			
			icon.spriteName = "icon_crown";
		}
        else
        {
            icon.gameObject.SetActive(true);
            // A freshly unlocked package keeps the lock icon until UnLockAnimation swaps it for
            // the star.
            if (data.record.isNewUnlock && !data.record.isUnlockAnimation)
            {
                icon.spriteName = "icon_locked";
            }
            else
            {
                icon.spriteName = "icon_star";
            }
        }

        name.text = data.display;
        name.Commit();

        desc.text = data.desc;
        desc.Commit();

		// For example, 12 cleared levels out of 30 reads 12/30.
		clearText.text = string.Format ("{0}/{1}", data.ClearCount (), data.levels.Length);
		clearText.Commit ();
		
		// The flag is set and saved right after the coroutine starts, so the celebration plays
		// only once per package even if SetData runs again.
		if (data.record.isClear && !data.record.isClearAnimation) {

			StartCoroutine (coClearPopupAnimation ());

			data.record.isClearAnimation = true;
			data.SaveContext ();
		}


		// noti mirrors isNewUnlock, which OnClick_Self clears.
		noti.SetActive (data.record.isNewUnlock);

        DoDataExchange();
    }

    public void DoDataExchange()
    {
    }

	/// <summary>
	/// Shows the star for 0.5 s and shrinks it to zero over 0.3 s. It then plays the particle
	/// burst, swaps to the crown in icon2 and grows it back to full size with an overshooting ease
	/// and a sound.
	/// </summary>
	IEnumerator coClearPopupAnimation()
	{
		this.icon.gameObject.SetActive (true);
		
		this.icon2.gameObject.SetActive (false);

		this.icon.spriteName = "icon_star";
		
		yield return new WaitForSeconds(.5f);
		
		HOTween.To (this.icon.gameObject.transform, .3f, new TweenParms().Prop ("localScale", Vector3.zero));
		
		yield return new WaitForSeconds(.3f);
		
		// 빛무리!
		crossParticle.Play ();
		
		this.icon.gameObject.SetActive (false);		

		this.icon2.gameObject.SetActive (true);

		this.icon2.gameObject.transform.localScale = Vector3.zero;

		HOTween.To (this.icon2.gameObject.transform, .3f, new TweenParms().Prop ("localScale", Vector3.one).Ease (EaseType.EaseOutBack));
		
		// 사운드 재생		
		SoundManager.Instance.Play ("se_hintin", Director.Instance.volumeRate);
		
		yield break;
	}
	
	/// <summary>
	/// Starts the unlock celebration only for a newly unlocked package whose animation flag is
	/// unset, and saves the flag so it does not repeat.
	/// </summary>
	public void UnLockAnimation()
	{
		if (data.record.isNewUnlock && !data.record.isUnlockAnimation) {


			StartCoroutine (coUnlockPopupAnimation ());

			data.record.isUnlockAnimation = true;
			data.SaveContext ();
		}
	}
	
	/// <summary>
	/// Uses the same timing as the clear animation but stays on icon: the lock shrinks away, then
	/// the star sprite grows back in its place.
	/// </summary>
	IEnumerator coUnlockPopupAnimation()
	{
		this.icon.gameObject.SetActive (true);
		
		this.icon.spriteName = "icon_locked";
		
		yield return new WaitForSeconds(.5f);
		
		HOTween.To (this.icon.gameObject.transform, .3f, new TweenParms().Prop ("localScale", Vector3.zero));
		
		yield return new WaitForSeconds(.3f);
		
		// 빛무리!
		crossParticle.Play ();
		
		// 별로 스프라이트 교체.
		this.icon.spriteName = "icon_star";
		
		HOTween.To (this.icon.gameObject.transform, .3f, new TweenParms().Prop ("localScale", Vector3.one).Ease (EaseType.EaseOutBack));
		
		// 사운드 재생		
		SoundManager.Instance.Play ("se_hintin", Director.Instance.volumeRate);
		
		yield break;
	}
	
	public void OnClick_Self(tk2dUIItem obj)
	{
        SoundManager.Instance.Play("se_btnclick", Director.Instance.volumeRate);

		HOTween.Complete(this.name + string.Empty + data.name);

        // Finds the scene root above the clicked item and sends it OnClick_package with this
        // widget, so the scene handles the selection.
        parent = Scene.FindSceneRoot(obj.transform.parent.gameObject);
		parent.SendMessage("OnClick_package", this);

		// Writing the PlayerPrefs key keeps the badge hidden on every later SetData.
		if (isNew) {
			PlayerPrefs.SetString(data.name, "true");
			badge.SetActive(false);
			isNew = false;
		}

        // Clearing and saving the flag hides the noti the next time SetData runs.
        if(data.record.isNewUnlock)
        {
            data.record.isNewUnlock = false;
            data.SaveContext();
        }
	}
}
