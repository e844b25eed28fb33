/*
 * Tracks a button's remaining count (Num) and a per-stage allowance, and greys its sprite when
 * either runs out. Use spends from both, while OnClickButton, which checkClick calls on a hit,
 * spends only from Num.
 */
using UnityEngine;


public class BaseButton : MonoBehaviour {


	private int m_nNum;


	public int m_nNumUsePerStage = 1;
	private int m_nNumCanUseNow = 1;
	public int NumUsePerStage{
		get{ return m_nNumUsePerStage;}
		set{
			// Setting the allowance also refills what can be used now, so NumUse drops back to 0.
			m_nNumCanUseNow = value;
			m_nNumUsePerStage = value;
		}
	}
	public bool IsCanUse{
		get{return m_nNumCanUseNow > 0;}
	}

	public int NumUse{
		get{return m_nNumUsePerStage - m_nNumCanUseNow;}
		set {m_nNumCanUseNow = m_nNumUsePerStage - value;}

	}

	public bool Use(){
		if(this.Num==0)
			return false;
		if(IsCanUse == false)
			return false;
		m_nNumCanUseNow--;
		// The allowance is decremented first so that the Num setter's colour check already sees an
		// exhausted allowance and greys the sprite.
		Num--;
		return true;

	}
	





	public int Num{
		get{
			return m_nNum;
		}

		set{
			m_nNum=value;

			// Negative counts clamp to 0, so subtracting past zero shows 0 and greys the button.
			if(m_nNum<0) 
				m_nNum=0;

			if(m_nNum<=0||m_nNumCanUseNow <= 0)
				this.GetComponent<SpriteRenderer>().color=new Color(0.5f,0.5f,0.5f);
			else this.GetComponent<SpriteRenderer>().color=new Color(1.0f,1.0f,1.0f);
		}
	}





	// Use this for initialization
	void Start () {
	}

	public virtual bool OnClickButton(){

		if(Num<=0)
		{
			return false;
		}

		Num--;

		return true;
	}

	#region control

	protected virtual void checkClick()
	{
		if(Input.GetMouseButtonDown(0)){

			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			// The point 1000 units along the click ray is taken into local space, and it counts as
			// a hit inside radius 0.5 of the local origin; for example, local (0.3, 0.3) gives
			// 0.18 < 0.25, so it hits.
			Vector3 pos = transform.InverseTransformPoint(ray.GetPoint(1000.0f));
			if(pos.x * pos.x + pos.y * pos.y < 0.25f ){
				OnClickButton();
			} 
		}

	}

	#endregion

}
