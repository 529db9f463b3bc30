/*
 * Reveals a tower's road as a chain of child sprites named 1, 2, 3 and so on. The road can appear
 * all at once, as a four-piece fading preview, or piece by piece in Update. initialize must run
 * first to collect the pieces. animate and animateFade arm Update, which raises each piece's alpha
 * before moving to the next and calls the completion callback after the last piece.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class MapRoad : MonoBehaviour
{
	private const int						fadeCount = 4;
	
	private bool							initialized;
	
	private List<exSprite>					parts = new List<exSprite>();
	
	private bool 							isChallenge;
	/// <summary>
	/// Alpha used for challenge roads, about 0.59.
	/// </summary>
	private float 							challengeAlpha = 150f / 255f;
	
	public void initialize()
	{
		if (initialized)
			return;
		
		initialized = true;
		
		// Children are looked up by name in the order 1..childCount, so each child must carry such
		// a name. All pieces start inactive and transparent.
		for (int j = 1; j <= this.transform.childCount; j++)
		{
			exSprite p = this.transform.Find(j.ToString()).GetComponent<exSprite>();
			parts.Add(p);
			p.gameObject.SetActive(false);
			p.color = new Color(1f, 1f, 1f, 0f);
		}
	}
	
	public void showFade()
	{
		for (int j = 0; j < fadeCount; j++)
		{
			if (j < parts.Count)
			{	
				parts[j].gameObject.SetActive(true);
				
				// Alpha steps down by a quarter per piece: 1.05, 0.8, 0.55 and 0.3 for the first
				// four.
				float a = 1.05f - ((float)j / (float)fadeCount);
				parts[j].color = new Color(1f, 1f, 1f, a);
			}
		}
	}

	public void show(bool setAlpha1, bool isChallenge)
	{
		for (int j = 0; j < parts.Count; j++)
		{
			parts[j].gameObject.SetActive(true);

			if (isChallenge)
				parts[j].color = new Color(1f, 1f, 1f, challengeAlpha);
			else if (setAlpha1)
				parts[j].color = new Color(1f, 1f, 1f, 1f);
		}
	}
	
	public void hide()
	{
		for (int j = 0; j < parts.Count; j++)
		{
			parts[j].gameObject.SetActive(false);
			parts[j].color = new Color(1f, 1f, 1f, 0f);
		}
	}
	
	private float 							animsSpeed = 5f;
	
	private bool 							isAnimation;
	private bool 							isAnimateFade;
	private exSprite 						currentPart;
	private Action 							onAnimComplete;
	
	public void animate(Action onAnimComplete, bool isChallenge)
	{	
		this.isChallenge = isChallenge;
		
		this.show (false, false);
		
		// With no pieces the callback fires at once; otherwise Update animates from the first
		// piece.
		if (parts.Count == 0)
		{
			if (onAnimComplete != null)
				onAnimComplete();
			
			return;
		}
		
		this.onAnimComplete = onAnimComplete;
		
		this.isAnimation = true;
		this.currentPart = parts[0];
	}
	
	public void animateFade()
	{
		this.animsSpeed = 7f;
		
		this.show (false, false);
		for (int j = 0; j < parts.Count; j++)
			parts[j].color = new Color(1f,1f,1f, 0f);

		if (parts.Count == 0)
			return;

		this.isAnimation = true;
		this.isAnimateFade = true;
		this.currentPart = parts[0];
	}
	
	public void stopAnimation()
	{
		this.isAnimation = false;
		this.onAnimComplete = null;
	}
	
	void Update()
	{
		if (isAnimation)
		{
			float alpha = currentPart.color.a;
			// At speed 5 a piece goes from alpha 0 to 1 in 0.2 s.
			alpha += animsSpeed * Time.deltaTime;
			
			int ind = parts.IndexOf(currentPart);
			float maxAlpha = 1f;
			
			if (isChallenge)
				maxAlpha = challengeAlpha;
			
			// In fade mode each piece tops out at 1 - ind/4, so the fifth piece (ind 4) reaches 0
			// and ends the run.
			if (isAnimateFade)
				maxAlpha = 1f - (float)ind / (float)fadeCount;
				
			
			if (alpha > maxAlpha)
				alpha = maxAlpha;
			
			currentPart.color = new Color(1f, 1f, 1f, alpha);
			
			if (alpha >= maxAlpha)
			{	
				if (ind == parts.Count - 1 || (isAnimateFade && ind >= fadeCount))
				{	
					isAnimation = false;
					if (onAnimComplete != null)
					{
						onAnimComplete();
						onAnimComplete = null;
					}
				}
				else
				{	
					ind++;
					currentPart = parts[ind];
				}
			}
		}
	}
}
