using UnityEngine;
using UnityEngine.UI;

public class GameUIManager : MonoBehaviour {

	// GameUIManager 싱글톤.
	public static GameUIManager instance_ = null;

	// 콤보 텍스트. 같은 오브젝트에 Animator("Combo")와 AnimationEvent.
	[SerializeField]
	private Text comboText_;

	private int comboCount_;
	private int boostCount_;

	private void Awake()
	{
		instance_ = this;
	}

	private void Start()
	{
		DisableCombo();
	}

	// 아이템 획득: 콤보와 부스트 개수가 하나씩 오른다.
	public void ComboCountUp()
	{
		comboCount_++;
		boostCount_++;
		comboText_.text = comboCount_ + " COMBO";
		comboText_.gameObject.SetActive(true);
		comboText_.GetComponent<Animator>().SetTrigger("Combo");
	}

	public void ComboCountReset()
	{
		comboCount_ = 0;
		DisableCombo();
	}

	// 콤보 애니메이션 끝 (AnimationEvent.UIComboDisable).
	public void DisableCombo()
	{
		comboText_.gameObject.SetActive(false);
	}

	// 모은 부스트를 모두 쓰고 그 개수를 돌려준다.
	public int BoostAction()
	{
		int boost = boostCount_;
		boostCount_ = 0;
		return boost;
	}
}
