/*
 * Drives a closet screen. On start it loads the avatar texture from Resources and lines it up with
 * the status panel. Each frame, a press of the A key fills the status and equipment panels with
 * random values. LoadAvatarItems grows the item pool of m_Items to the count given by the
 * category's enum value, shows that many and hides the rest, then rebuilds the scroll layout and
 * pages m_Scroll forward. ButtonChangeCloth switches views by the active state of the pressed
 * button.
 */
using UnityEngine;


/// <summary>
/// クローゼットシーン
/// </summary>
public class CSceneCloset : CSceneBase
{

	//  スクロールリストオブジェクト
	public GameObject m_ScrollList = null;

	//  ボタンリストオブジェクト
	public GameObject m_ButtonList = null;
	//  着せ替えボタン(実質戻る)オブジェクト
	public GameObject m_ButtonChange = null;
	// カテゴリボタン(実質戻る)オブジェクト
	public GameObject m_ButtonCategory = null;

	//  装備一覧オブジェクト
	public GameObject m_EquipInfo = null;
	//  ステータス
	public GameObject m_Status = null;

	//  カテゴリスクロール
	public CScrollPageNoInput m_Scroll;
	//  装備したいめん
	public CScrollNormal m_Items;

	//  アバター画面
	public UITexture m_AvatarImage = null;


	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public CSceneCloset()
	{
	}

	/// <summary>
	/// 開始.
	/// </summary>
	protected override void _Start()
	{
		//
		//  アバター画面構築
		//

		//  テクスチャ構築
		m_AvatarImage.mainTexture = Resources.Load ("Texture/Avatar/image/avator_image") as Texture;

		//  ステータスの横幅に合わせる
		Vector3 pos = m_AvatarImage.transform.localPosition;
		// Only x is copied, so the avatar keeps its own height and depth but shares the status
		// panel's horizontal position.
		pos.x = m_Status.transform.localPosition.x;
		m_AvatarImage.transform.localPosition = pos;
	}


	/// <summary>
	/// 更新.
	/// </summary>
	protected override void _Update()
	{
		if (UnityEngine.Input.GetKeyDown(KeyCode.A))
		{
			//  ステータス更新
			for (int i = 0; i < 4; i++)
			{
				// Status is looked up by name on each of the four passes. Random.Range with int
				// arguments excludes its upper bound, so each value lies in 0 to 998.
				CStatus status = GameObject.Find("Status").GetComponent<CStatus>();
				int val = UnityEngine.Random.Range(0, 999);
				status.SetStatus((CStatus.eStatus)i, val);
			}

			//  装備一覧ステータス更新
			GameObject equip_info = GameObject.Find("EquipInfo");
			if (equip_info)
			{
				CEquipInfo info = equip_info.GetComponent<CEquipInfo>();
				if (info)
				{
					for (int i = 0; i < 2; i++)
					{
						int val = UnityEngine.Random.Range(0, 999);
						info.SetEquip((CEquipInfo.eEQUIP_INFO)i, val);
					}
				}
			}
		}
	}

	/// <summary>
	/// 削除.
	/// </summary>
	protected override void _delete()
	{
	}


	/// <summary>
	/// 服装ロード処理.
	/// </summary>
	/// <param name="_category">カテゴリ</param>
	public void LoadAvatarItems(CButtonCloset.eAVATER_CATEGORY _category)
	{
		// The category's enum value is used directly as the item count. For a value of 3 with 5
		// pooled items, none are created, the first three are shown and the last two hidden. Zero
		// or below returns before any layout or paging.
		int item_num = (int)_category;
		if (item_num <= 0)
		{
			//  一旦固定
			return;
		}

		//  足りない分を追加する
		for (int i = m_Items.GetList().Count; i < item_num; i++)
		{
			//  アバターアイテムプレハブを生成
			GameObject icon = Instantiate(Resources.Load("prefab/AvatarItem")) as GameObject;

			//  スクロールオブジェクトに登録
			m_Items.AddObject(icon);
		}


		int count = 0;
		foreach (var item in m_Items.GetList())
		{
			//  カテゴリのアイル数以内なら表示。
			if (count < item_num)
			{
				item.SetActive(true);
				// Every shown item is placed under m_Items again and scaled to 2 by 2, so newly
				// created and reused items end up in the same state.
				item.transform.parent = m_Items.gameObject.transform;
				item.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
			}
			else
			{
				item.SetActive(false);
			}
			count++;
		}

		//  次のページへ
		m_Items.SetLayout();
		m_Items.SetScrollRate(0.0f);
		m_Items.CreateScrollArea();

		m_Scroll.PageNext();
	}


	/// <summary>
	/// 装備/戻る ボタン処理
	/// </summary>
	/// <param name="_obj"></param>
	public void ButtonChangeCloth(GameObject _obj)
	{
		//  着せ替えボタンの状態で、表示/非表示処理を決める。
		/*
		 装備オブジェクト	着せ替えボタン状態	画面
		 SetActive(true)	装備							：カテゴリ
		 SetActive(false)	戻る							：服
		 */
		bool b_setActive = _obj.gameObject.activeSelf;

		m_ScrollList.gameObject.SetActive( b_setActive );
		m_ButtonList.gameObject.SetActive( !b_setActive );
		m_ButtonChange.gameObject.SetActive( !b_setActive );

		m_EquipInfo.gameObject.SetActive ( b_setActive );
	}

}
