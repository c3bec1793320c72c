/*
 * Plays a staggered finish animation on seven child sprites found by name. SetRate maps one 0..1
 * progress to a per-sprite progress. Each sprite starts 0.1 after the previous one, in the order
 * effects 1–3, the image, then effects 4–6, and lasts 0.3. ObjMove fades each sprite in and bobs
 * it relative to its parent's y.
 */
using UnityEngine;

public class ResultFinishObj : MonoBehaviour
{
	private UISprite[] _images;
	
	private UISprite _image;
	private UISprite _effect_1;
	private UISprite _effect_2;
	private UISprite _effect_3;
	private UISprite _effect_4;
	private UISprite _effect_5;
	private UISprite _effect_6;

	public void Init()
	{
		// First call resolves the named sprites; later calls only reset every sprite to invisible.
		if(_images == null)
		{
			_images = GetComponentsInChildren<UISprite>();
			
			foreach(UISprite s in _images)
			{
				s.alpha = 0;
				s.enabled = true;
				
				switch(s.name)
				{
					case "finish_image" : _image = s; break;
					case "effect_finish_1" : _effect_1 = s; break;
					case "effect_finish_2" : _effect_2 = s; break;
					case "effect_finish_3" : _effect_3 = s; break;
					case "effect_finish_4" : _effect_4 = s; break;
					case "effect_finish_5" : _effect_5 = s; break;
					case "effect_finish_6" : _effect_6 = s; break;
				}
			}
		}
		else
		{
			foreach(UISprite s in _images)
			{
				s.alpha = 0;
				s.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Shows or hides every child sprite at once and re-resolves the named fields on each call.
	/// </summary>
	public void IsEnabled(bool isEnabled)
	{
		if(_images == null)
		{
			_images = GetComponentsInChildren<UISprite>();
		}
			
		foreach(UISprite s in _images)
		{
			if(isEnabled)
			{
				s.alpha = 1;
			}
			else
			{
				s.alpha = 0;
			}
			s.enabled = true;
				
			switch(s.name)
			{
				case "finish_image" : _image = s; break;
				case "effect_finish_1" : _effect_1 = s; break;
				case "effect_finish_2" : _effect_2 = s; break;
				case "effect_finish_3" : _effect_3 = s; break;
				case "effect_finish_4" : _effect_4 = s; break;
				case "effect_finish_5" : _effect_5 = s; break;
				case "effect_finish_6" : _effect_6 = s; break;
			}
		}
	}

	
	/// <summary>
	/// Expects all seven named sprites to exist. At rate 0.5, effect 1 is done (t clamps to 1), the
	/// image is at (0.5 − 0.3)/0.3 ≈ 0.67, and effect 6 has not started. The last sprite finishes
	/// at rate 0.9.
	/// </summary>
	public void SetRate(float rate)
	{
		float term = 0.1f;
		float t = 0;
		
		if(rate < 0)
		{
			rate = 0;
		}
		else if(rate > 1)
		{
			rate = 1;
		}
		
		if(_images == null)
		{
			_images = GetComponentsInChildren<UISprite>();
			
			foreach(UISprite s in _images)
			{
				s.alpha = 0;
				s.enabled = true;
				
				switch(s.name)
				{
					case "finish_image" : _image = s; break;
					case "effect_finish_1" : _effect_1 = s; break;
					case "effect_finish_2" : _effect_2 = s; break;
					case "effect_finish_3" : _effect_3 = s; break;
					case "effect_finish_4" : _effect_4 = s; break;
					case "effect_finish_5" : _effect_5 = s; break;
					case "effect_finish_6" : _effect_6 = s; break;
				}
			}
		}
	
		t = (rate - (term * 0))/ (term * 3);
		ObjMove(_effect_1, t);
		
		t = (rate - (term * 1))/ (term * 3);
		ObjMove(_effect_2, t);
		
		t = (rate - (term * 2))/ (term * 3);
		ObjMove(_effect_3, t);
		
		t = (rate - (term * 3))/ (term * 3);
		ObjMove(_image, t);
		
		t = (rate - (term * 4))/ (term * 3);
		ObjMove(_effect_4, t);
		
		t = (rate - (term * 5))/ (term * 3);
		ObjMove(_effect_5, t);
		
		t = (rate - (term * 6))/ (term * 3);
		ObjMove(_effect_6, t);
	}
	
	private void ObjMove(UISprite obj, float rate)
	{
		if(rate < 0)
		{
			rate = 0;
		}
		else if(rate > 1)
		{
			rate = 1;
		}
		
		// Fades in over the first half of the sprite's progress and stays opaque after.
		float alpha = rate * 2;
		if(alpha > 1.0f)
		{
			alpha = 1.0f;
		}
		
		float px = obj.transform.parent.transform.position.y;
		// The offset is sin(rate) × 200 × (1 − rate) screen units: 0 at both ends and about 48 at
		// rate 0.5. The y position is rebuilt from the parent's y each call, so the offsets never
		// accumulate.
		float py = Mathf.Sin(rate) * (200 * (1 - rate));
		
		px += py / Define.RATE;
		
		obj.alpha = alpha;
		obj.transform.position = new Vector3(obj.transform.position.x, px, obj.transform.position.z);
	}
}
