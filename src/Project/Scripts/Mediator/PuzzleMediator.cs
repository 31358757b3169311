/*
 * A PureMVC mediator that runs a piece-swapping picture puzzle screen. It opens on "32-118" and
 * shows a scrolling list of puzzles taken from the proxy. Clicking a puzzle loads its atlas,
 * shuffles and randomly rotates the collected pieces, and lets the player swap pieces by dragging
 * and turn them in quarter steps. Board state is shared through puzzleVector, puzzleRotate,
 * mSelectPieceIndex and mCurPrePuzzle. Swaps and rotations redraw through presentPuzzle, which
 * checks for the solved layout only while isPuzzlling is set, and gift buttons send their rewards
 * with "07-02".
 */
using PureMVC.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/*
 * @Desc 十字绣系统界面
 */
public class PuzzleMediator : BaseMediator
{
	// 用于标记当前是否正在拼写
	public bool isPuzzlling = false;

	/// <summary>
	/// True while the puzzle list is showing instead of a board; it picks the scroll view in
	/// loadItem and toggles bgMain and PuzzleList.
	/// </summary>
	protected bool isListShowing = false;

	/// <summary>
	/// Slot i is stored at [i-1] and holds the 1-based image piece shown there, or 0 when that
	/// piece is not yet collected.
	/// </summary>
	protected int[] puzzleVector;
	/// <summary>
	/// Quarter turns per slot, kept in 0..3 and drawn as rotate*90 degrees about z.
	/// </summary>
	protected int[] puzzleRotate;
	/// <summary>
	/// 1-based slot that is currently selected, or 0 when nothing is selected.
	/// </summary>
	protected int mSelectPieceIndex = 0;
	private PuzzleVO pCurPuzVO;
	private PuzzleGetedVO pCurPuzGet;
	private int[] puzzleList;
	private UIAtlas curAtlas;
	/// <summary>
	/// Stays -1 until showPuzzle picks a puzzle.
	/// </summary>
	protected int mCurPuzzleIndex = -1;
	/// <summary>
	/// Widget-name prefix of the active board ("f", "p", "w" or "s" for 4, 9, 12 or 16 pieces);
	/// slot numbers are appended to it.
	/// </summary>
	protected string mCurPrePuzzle = string.Empty;
	private string curAtlasName = string.Empty;
	/// <summary>
	/// Taken from the part of m_puzzleImage after ':' and used as the base of piece sprite names.
	/// </summary>
	private string curSpriteName = string.Empty;

	public PuzzleMediator (GameObject viewComponent) : base("PuzzleUI", viewComponent)
	{
		m_viewObject = viewComponent;
	}

	public override IList<string> ListNotificationInterests()
	{
		return new List<string>(){
			"32-118",
			"01-08",
			"01-09",
		};
	}

	public override void HandleNotification(INotification notification)
	{
		// "01-08" while showing first goes from a board back to the list, and from the list calls
		// returnUI with "32-119"; "01-09" re-applies the window layout and reloads the list.
		switch (notification.Name) {
			case "32-118":
				showUI(true, true);
				onOpenPuzzle();
				break;
			case "01-08":
				if (m_isShow) {
					if( !isListShowing){
						isListShowing = true;
						refreshUI();
					}
					else{
						returnUI("32-119", true);
					}
				}
				break;
			case "01-09":
				if(m_isShow) {
					refreshWindowType();
				}
				break;
			default:
				break;
		}
	}

	public override void OnRegister ()
	{
		initUI(false, true);
		initProxy(new string[] { "proxy_eastworld_mission" });
	}

	public UIAtlas LoadAtlas(string path)
	{
		// Sprites are detached by clearPuzzle before UnloadUnusedAssets, so the previous atlas is
		// no longer referenced when the new one loads.
		if (curAtlas != null) {
			clearPuzzle();
		 	Resources.UnloadUnusedAssets();
		} 
		curAtlas = Resources.Load<UIAtlas>(path);
		return curAtlas;
	}

	/// <summary>
	/// Resets selection and puzzle data and rewires the buttons; mCurPuzzleIndex and curAtlas keep
	/// their old values.
	/// </summary>
	protected void initialize()
	{
		isPuzzlling = false;
		puzzleVector = null;
		puzzleRotate = null;
		mSelectPieceIndex = 0;
		mCurPrePuzzle = string.Empty;
		pCurPuzVO = null;
		pCurPuzGet = null;
		puzzleList = null;

		m_ui.GetWidget("btnMore1").SetButtonCallback(onBtnMore);
		m_ui.GetWidget("btnMore2").SetButtonCallback(onBtnMore);
		m_ui.GetWidget("LeftRot").SetButtonCallback(onRotLeft);
		m_ui.GetWidget("RightRot").SetButtonCallback(onRotRight);
		m_ui.GetWidget("RotBoard").SetEnable(false);
		m_ui.GetWidget("tipsCollectAll").SetEnable(false);
		m_ui.GetWidget("btnStart").SetEnable(false);

		for (int i = 1; i <= 3; ++i) {
			m_ui.GetWidget("btnGift" + i).SetEnable(false);
		}

		// Blanks every slot on all four boards, not just the active one.
		clearPuzzle();
	}

	protected void clearPuzzle()
	{
		for (int i = 1; i <= 9; ++i) {
			UISprite pSprite = m_ui.GetWidget<UISprite>("p" + i);
			pSprite.atlas = null;
			pSprite.spriteName = string.Empty;
		}
		for (int i = 1; i <= 4; ++i) {
			UISprite pSprite = m_ui.GetWidget<UISprite>("f" + i);
			pSprite.atlas = null;
			pSprite.spriteName = string.Empty;
		}
		for (int i = 1; i <= 12; ++i) {
			UISprite pSprite = m_ui.GetWidget<UISprite>("w" + i);
			pSprite.atlas = null;
			pSprite.spriteName = string.Empty;
		}
		for (int i = 1; i <= 16; ++i) {
			UISprite pSprite = m_ui.GetWidget<UISprite>("s" + i);
			pSprite.atlas = null;
			pSprite.spriteName = string.Empty;
		}
	}

	protected void onOpenPuzzle()
	{
		initialize();
		// Maps each list row to a puzzle index in the proxy, in the order the list shows.
		puzzleList = m_pxEastWorldMissionProxy.GetOrderedPuzzleIndex().ToArray();
		
		isListShowing = true;
		refreshUI();
	}

	protected void refreshUI()
	{
		// isPuzzlling is cleared before presentPuzzle(false), so this redraw cannot trigger the
		// completion check; presentGifts sets it again at the end.
		isPuzzlling = false;
		// Hides the highlight of the selected slot while mSelectPieceIndex still names it;
		// closeRotateWindow then resets the index.
		setSelectPuzzleBack(false);
		closeRotateWindow();

		refreshWindowType();

		presentPuzzle(false);
		presentGifts();
	}

	protected void refreshWindowType()
	{
		// 背景
		m_ui.GetWidget("bgMain").SetEnable(!isListShowing);
		m_ui.GetWidget("bg1").SetEnable(false);
		m_ui.GetWidget("bg2").SetEnable(false);
		// 章节列表
		m_ui.GetWidget("PuzzleList").SetEnable(isListShowing);
		// 礼物tips
		m_ui.GetWidget("tipsReward").SetEnable(false);

		loadItem();
	}

	/// <summary>
	/// Runs presentPuzzle with bFirst true, so the atlas, title and collect tip load before gifts
	/// recompute isPuzzlling.
	/// </summary>
	protected void refreshPuzzle()
	{
		loadItem();
		presentPuzzle(true);
		presentGifts();
	}

	protected void closeRotateWindow()
	{
		m_ui.GetWidget("RotBoard").SetEnable(false);
		if (mSelectPieceIndex != 0) {
			setSelectPuzzleBack(false);
			mSelectPieceIndex = 0;
		}
	}

	protected void setSelectPuzzleBack(bool bSelected, bool bScale = false)
	{
		// Looks up prefix plus selected slot, for example "p4"; with nothing selected the name
		// ends in 0.
		UISprite pPuzzle = m_ui.GetWidget<UISprite>(mCurPrePuzzle + mSelectPieceIndex);
		if (pPuzzle == null) {
			return;
		}
		Transform pBack = pPuzzle.transform.Find("back");
		// Selection lifts the piece to depth 2000 with its back at 1999 so it draws above the
		// board; deselecting restores depth 21. bScale makes the back 5% larger for the rotate
		// selection.
		if (bSelected){
			pPuzzle.depth = 2000;
			pBack.GetComponent<UISprite>().depth = 1999;
			pBack.localScale = bScale? new Vector3(1.05f, 1.05f, 1f) : Vector3.one;
		}
		else{
			pPuzzle.depth = 21; 
		}
		pBack.gameObject.SetActive(bSelected);
	}

	protected void presentGifts()
	{
		if (pCurPuzVO == null) {
			return;
		}
		bool bHasGift = false;
		// Gifts 1..3: state 0 is grey with no glow, 1 glows and can be claimed, 2 and 3 hide the
		// button. LabelReward shows if any gift has a state below 2.
		for (int i = 1; i < 4; ++i) {
			UIEventTrigger btnGift = m_ui.GetWidget<UIEventTrigger>("btnGift" + i);
			int giftState = m_pxEastWorldMissionProxy.GetPuzzleGiftState(pCurPuzVO.m_index, i);
			// A per-iteration copy, because the closures below would otherwise all share the loop
			// variable i.
			int iGiftIndex = i;
			btnGift.gameObject.SetActive(true);
			m_ui.GetWidget<UISprite>("btnGift" + i).color = Color.white;
			switch (giftState) {
			case 0:
				m_ui.GetWidget("btnGiftGlow" + i).SetEnable(false);
				m_ui.GetWidget<UISprite>("btnGift" + i).color = Color.gray;
				break;
			case 1:
				m_ui.GetWidget("btnGiftGlow" + i).SetEnable(true);
				break;
			case 2:
				btnGift.gameObject.SetActive(false);
				break;
			case 3:
				btnGift.gameObject.SetActive(false);
				break;
			}
			if (giftState < 2) {
				bHasGift = true;
			}
			// State is read again at click time and only state 1 claims. The rewards go out with
			// "07-02", the zero-based m_rewardGeted entry is set, and the gifts are redrawn.
			m_ui.GetWidget("btnGift" + i).SetTriggerCallback(delegate() {
				if (pCurPuzVO == null) {
					return;
				}
				int iGiftState = m_pxEastWorldMissionProxy.GetPuzzleGiftState(pCurPuzVO.m_index, iGiftIndex);
				if(iGiftState != 1){
					return;
				}
				RewardVO[] pRewards = null;
				switch (iGiftIndex) {
				case 1:
					pRewards = pCurPuzVO.m_puzzleReward1;
					break;
				case 2:
					pRewards = pCurPuzVO.m_puzzleReward2;
					break;
				case 3:
					pRewards = pCurPuzVO.m_puzzleReward3;
					break;
				}
				SendNotification("07-02", pRewards);
				pCurPuzGet.m_rewardGeted[iGiftIndex - 1] = true;
				hideTipsReward();
				presentGifts();
			});
			// Cleared before adding so repeated presentGifts calls don't stack handlers.
			btnGift.onPress.Clear();
			btnGift.onPress.Add(new EventDelegate (delegate() {
				showTipsReward(iGiftIndex);
			}));
			btnGift.onRelease.Clear();
			btnGift.onRelease.Add(new EventDelegate (delegate() {
				hideTipsReward();
			}));
		}
		m_ui.GetWidget("LabelReward").SetEnable(bHasGift);

		// 可拼状态，也就是图集集齐但没完成的时候
		this.isPuzzlling = m_pxEastWorldMissionProxy.GetPuzzleCollectAll(this.mCurPuzzleIndex) && !m_pxEastWorldMissionProxy.GetPuzzleDone(this.mCurPuzzleIndex);
	}

	protected void showTipsReward(int rewardIndex)
	{
		if (pCurPuzVO == null) {
			return;
		}
		setSelectPuzzleBack(false);
		closeRotateWindow();

		UIWidget pTipsWindow = m_ui.GetWidget<UIWidget>("tipsReward");
		pTipsWindow.gameObject.SetActive(true);
		// The tip slides with the gift: gift 1 sits at x -150, gift 2 at -50, gift 3 at 50, and y
		// is kept.
		pTipsWindow.transform.localPosition = new Vector3(-250 + 100 * rewardIndex, pTipsWindow.transform.localPosition.y);

		RewardVO[] pRewards = null;
		switch (rewardIndex) {
		case 1:
			pRewards = pCurPuzVO.m_puzzleReward1;
			break;
		case 2:
			pRewards = pCurPuzVO.m_puzzleReward2;
			break;
		case 3:
			pRewards = pCurPuzVO.m_puzzleReward3;
			break;
		}

		UILabel pLabelTips = m_ui.GetWidget<UILabel>("lbRewardTips");

		// Gifts 1 and 2 fill "ew_104" with their piece counts, and gift 3 uses the fixed "ew_118".
		switch (rewardIndex) {
		case 1:
			pLabelTips.text = string.Format(Localization.Get("ew_104"), pCurPuzVO.m_rewardPiece1);
			break;
		case 2:
			pLabelTips.text = string.Format(Localization.Get("ew_104"), pCurPuzVO.m_rewardPiece2);
			break;
		case 3:
			pLabelTips.text = Localization.Get("ew_118");
			break;
		default:
			break;
		}

		// 奖励物品
		for (int i = 0; i < 4; i++) {
			int index = i + 1;
			RewardIcon widgetItem = m_ui.GetWidget<RewardIcon>("RewardIcon" + index);
			if (i < pRewards.Length) {
				widgetItem.Show(true);
				widgetItem.SetReward(pRewards[i]);
			} else {
				widgetItem.Show(false);
			}
		}
		// Makes the grid re-pack so the visible icons have no gaps.
		m_ui.GetWidget<Transform>("RewardIcon1").parent.GetComponent<UIGrid>().repositionNow = true;
	}

	protected void hideTipsReward()
	{
		m_ui.GetWidget("tipsReward").SetEnable(false);
	}

	// 章节加载处理
	protected void loadItem()
	{
		LScrollView scrollView = null;
		if (isListShowing) {
			scrollView = m_ui.GetWidget<LScrollView>("ItemScrollView");
		} else {
			int nScreenType = GameFacade.Instance.SCREEN_ORIENTATION;
			if (nScreenType == (int)eScreenOrientation.LANDSCAPE) {		//1为横屏
				scrollView = m_ui.GetWidget<LScrollView>("ScrollView2");
			} else {
				scrollView = m_ui.GetWidget<LScrollView>("ScrollView1");
			}
		}
		scrollView.Load(puzzleList.Length, new LScrollView.SET_ITEM(onSetIcon));
	}

	protected void onSetIcon (GameObject go, int index)
	{
		// index is the row, and newIndex is the proxy puzzle index behind it.
		int newIndex = puzzleList[index];
		bool bCollectAll = m_pxEastWorldMissionProxy.GetPuzzleCollectAll(newIndex);
		bool hasNewPiece = m_pxEastWorldMissionProxy.GetPuzzleHasNewPiece(newIndex);
		bool bHasGift = m_pxEastWorldMissionProxy.GetPuzzleHasGift(newIndex);
		bool bDone = m_pxEastWorldMissionProxy.GetPuzzleDone(newIndex);
		int collectedCount = m_pxEastWorldMissionProxy.GetPuzzleCollectedCount(newIndex);
		string title = (string)m_pxEastWorldMissionProxy.PuzzleList[newIndex].m_puzzleName;
		if (collectedCount == 0) {
			title = "????";			// 设计师注：十字绣名字也要造个假的??
		}
		// Cycles 1..4 over puzzle indices; for example, puzzle 5 gives chapter 2.
		int chapterIndex = newIndex % 4 + 1;
		go.GetComponent<PuzzleItem>().setIcon(chapterIndex, title, collectedCount, bCollectAll, hasNewPiece, bHasGift, bDone);
		go.GetComponent<UIEventTrigger>().onClick.Clear();
		// A click clears the new-piece flag and reloads the list so the badge goes away. Only
		// puzzles with at least one piece open, switching the list view to the board view.
		go.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate (delegate() {
			if (m_pxEastWorldMissionProxy.GetPuzzleHasNewPiece(newIndex)) {
				m_pxEastWorldMissionProxy.NewPieceChecked(newIndex);
				loadItem();
			}
			if (m_pxEastWorldMissionProxy.GetPuzzleCollectedCount(newIndex) > 0) {
				showPuzzle(newIndex);
				if (isListShowing) {
					isListShowing = false;
					refreshWindowType();
				}
			}
		}));
	}

	/// <summary>
	/// Draws from 1..n without replacement, so puzzleVector becomes a permutation; Random.Range's
	/// upper bound is exclusive, giving rotations 0..3.
	/// </summary>
	protected void randomSetPuzzle()
	{
		int pieceNum = pCurPuzVO.m_numPiece;
		List<int> pList = new List<int>();
		for (int i = 1; i <= pieceNum; i++) {
			pList.Add(i);
		}
		for (int i = 0; i < pieceNum; i++) {
			int index = UnityEngine.Random.Range(0, pList.Count);
			puzzleVector[i] = pList[index];
			pList.RemoveAt(index);
			int rotate = UnityEngine.Random.Range(0, 4);
			puzzleRotate[i] = rotate;
		}
	}

	protected void showPuzzle(int puzzleIndex)
	{
		// Clicking the puzzle already shown keeps its current arrangement.
		if (pCurPuzVO != null) {
			if (pCurPuzVO.m_index == puzzleIndex) {
				return;
			}
		}
		mCurPuzzleIndex = puzzleIndex;
		pCurPuzVO = m_pxEastWorldMissionProxy.PuzzleList[puzzleIndex];
		pCurPuzGet = m_pxEastWorldMissionProxy.PuzzleGeted[puzzleIndex];

		int num = pCurPuzVO.m_numPiece; 
		puzzleVector = new int[num];
		puzzleRotate = new int[num];

		UIWidget board = m_ui.GetWidget<UIWidget>("PuzzleBoard_4");
		// Only the board whose size matches the piece count is active.
		board.gameObject.SetActive(num == 4);
		board = m_ui.GetWidget<UIWidget>("PuzzleBoard_9");
		board.gameObject.SetActive(num == 9);
		board = m_ui.GetWidget<UIWidget>("PuzzleBoard_12");
		board.gameObject.SetActive(num == 12);
		board = m_ui.GetWidget<UIWidget>("PuzzleBoard_16");
		board.gameObject.SetActive(num == 16);
		switch (num) {
		case 4:
			mCurPrePuzzle = "f";
			break;
		case 9:
			mCurPrePuzzle = "p";
			break;
		case 12:
			mCurPrePuzzle = "w";
			break;
		case 16:
			mCurPrePuzzle = "s";
			break;
		}

		// A finished puzzle shows the solved order, with rotations left at the new array's zeros.
		// Otherwise slots whose piece bit is missing are blanked; for example, piece 3 needs bit
		// 1<<2 in m_piecesState.
		if (m_pxEastWorldMissionProxy.GetPuzzleDone(puzzleIndex)) {
			for (int i = 0; i < num; ++i) {
				puzzleVector[i] = i + 1;
			}
		} else {
			randomSetPuzzle();
			for (int i = 0; i < num; ++i) {
				int state = puzzleVector[i] - 1;
				if ((pCurPuzGet.m_piecesState & (1 << state)) == 0) {
					puzzleVector[i] = 0;
				}
			}
		}

		refreshPuzzle();
	}

	protected void presentPuzzle(bool bFirst = false)
	{
        if (pCurPuzVO == null) {
			return;
		}
		if (bFirst) {
			// m_puzzleImage must split into exactly two parts at ':'; otherwise no atlas loads and
			// the previous names stay.
			string[] atlasInfo = pCurPuzVO.m_puzzleImage.Split(':');
			if (atlasInfo.Length == 2) {
				curAtlasName = atlasInfo[0];
				curSpriteName = atlasInfo[1];
				LoadAtlas(string.Format("Atlas/Puzzle/{0}", atlasInfo[0]));
			}

			int num = pCurPuzVO.m_numPiece;
			m_ui.GetWidget("glow_" + num).SetEnable(false);
			bool bCollectAll = m_pxEastWorldMissionProxy.GetPuzzleCollectAll(mCurPuzzleIndex);
			m_ui.GetWidget("tipsCollectAll").SetEnable(!bCollectAll);
			int collectedCount = m_pxEastWorldMissionProxy.GetPuzzleCollectedCount(mCurPuzzleIndex);
			if (!bCollectAll) {
				UILabel pLabelCollectAll = m_ui.GetWidget<UILabel>("lbCollectAll");
				string formatStr = Localization.Get("ew_103");
				string text = string.Format(formatStr, collectedCount, pCurPuzVO.m_numPiece);
				pLabelCollectAll.text = text;
			}
			string title = string.Format("{0} ({1}/{2})", pCurPuzVO.m_puzzleName, collectedCount, pCurPuzVO.m_numPiece);
			m_ui.GetWidget<UILabel>("txtTitle").text = title;
		}

		// Slot sprites are named "{curSpriteName}_{piece}", so piece 7 uses "_7"; rotate 1 draws
		// at 90 degrees.
		for (int i = 1; i <= pCurPuzVO.m_numPiece; ++i) {
			UISprite pSprite = m_ui.GetWidget<UISprite>(mCurPrePuzzle + i);
			if (curAtlas != null) {
				pSprite.atlas = curAtlas;
			}
			int vec = puzzleVector[i - 1];
			if (vec != 0) {
				pSprite.spriteName = string.Format("{0}_{1}", curSpriteName, vec);
			} else {
				pSprite.spriteName = string.Empty;
			}
			int rotate = puzzleRotate[i - 1];
			pSprite.transform.localRotation = Quaternion.Euler(0, 0, rotate * 90);
		}

		// On completion the glow shows and hides after 1.15 s on a coroutine run by
		// GameFacade.Instance. The proxy marks the puzzle done, and refreshUI redraws with
		// isPuzzlling cleared so this block does not run again; "17-01" reports the event.
		if (isPuzzlling && checkPuzzleDone()) {
			string gloName = string.Format("glow_{0}", pCurPuzVO.m_numPiece);
			m_ui.GetWidget(gloName).SetEnable(true);

			GameFacade.Instance.StartCoroutine(stopsGlow(m_ui.GetWidget<Transform>(gloName)));

			m_pxEastWorldMissionProxy.SetPuzzleDone(pCurPuzVO.m_index);
			refreshUI();
			SendNotification("17-01", new EventsInfo("EastPuzzle", mCurPuzzleIndex.ToString()));
		}
	}

	private IEnumerator stopsGlow(Transform glow)
	{
		yield return new WaitForSeconds(1.15f);
		glow.gameObject.SetActive(false);
	}

	/// <summary>
	/// There are three cases: with nothing selected, the slot is selected; the same slot deselects;
	/// another slot swaps contents and rotations, then deselects. The board is redrawn each time.
	/// </summary>
	protected void _selectPuzzle(int iPuzzleIndex)
	{
		if (mSelectPieceIndex == 0) {
			mSelectPieceIndex = iPuzzleIndex;
			setSelectPuzzleBack(true);
		} else if (mSelectPieceIndex == iPuzzleIndex) {
			setSelectPuzzleBack(false, false);
			mSelectPieceIndex = 0;
		} else {
			switchPuzzle(mSelectPieceIndex, iPuzzleIndex);
			setSelectPuzzleBack(false, false);
			mSelectPieceIndex = 0;
		}
		presentPuzzle();
	}

	/// <summary>
	/// Selects with an enlarged back and places the rotate board below the piece, half its height
	/// plus 50 down; a height of 100 puts it 100 below.
	/// </summary>
	protected void _startRotatePuzzle(int iPuzzleIndex)
	{
		if (mSelectPieceIndex > 0) {
			setSelectPuzzleBack(false);
		}
		mSelectPieceIndex = iPuzzleIndex;
		setSelectPuzzleBack(true, true);

		UISprite pTargetPuzzle = m_ui.GetWidget<UISprite>(mCurPrePuzzle + mSelectPieceIndex);
		UIWidget rotateWindow = m_ui.GetWidget<UIWidget>("RotBoard");
		rotateWindow.gameObject.SetActive(true);
		rotateWindow.transform.localPosition = pTargetPuzzle.transform.localPosition + new Vector3(0, -(pTargetPuzzle.height * 0.5f + 50));
	}

	protected void switchPuzzle(int index1, int index2)
	{
		// Takes 1-based slot numbers.
		int vec = puzzleVector[index1 - 1];//交换位置
        puzzleVector[index1 - 1] = puzzleVector[index2 - 1];
		puzzleVector[index2 - 1] = vec;

		vec = puzzleRotate[index1 - 1];//交换旋转方向
		puzzleRotate[index1 - 1] = puzzleRotate[index2 - 1];
		puzzleRotate[index2 - 1] = vec;
	}

	protected void onRotLeft()
	{
		if (mSelectPieceIndex == 0) {
			return;
		}
		// Steps 3 wraps to 0.
		puzzleRotate[mSelectPieceIndex - 1]++;
		if(puzzleRotate[mSelectPieceIndex - 1] == 4) {
			puzzleRotate[mSelectPieceIndex - 1] = 0;
		}
		presentPuzzle();
	}

	protected void onRotRight()
	{
		if (mSelectPieceIndex == 0) {
			return;
		}
		// Steps 0 wraps to 3.
		puzzleRotate[mSelectPieceIndex - 1]--;
		if(puzzleRotate[mSelectPieceIndex - 1] == -1) {
			puzzleRotate[mSelectPieceIndex - 1] = 3;
		}
		presentPuzzle();
	}

	/// <summary>
	/// Solved only when slot i holds piece i with zero rotation; any uncollected slot (0) fails the
	/// check.
	/// </summary>
	protected bool checkPuzzleDone()
	{
		if (puzzleVector == null) {
			return false;
		}
		for (int i = 0; i < puzzleVector.Length; ++i) {
			if (puzzleVector[i] != i + 1) {
				return false;
			}
			if (puzzleRotate[i] != 0) {
				return false;
			}
		}
		return true;
	}

	public void onPuzzleClicked(int index)
	{
		if (!isPuzzlling) {
			return;
		}
		// Index 0 closes the rotate board instead of selecting.
		if (index == 0) {
			closeRotateWindow();
			return;
		}
		_startRotatePuzzle(index);
	}

	public void onPuzzleDragStart(int index)
	{
		// The rotate board closes even when puzzling is off.
		closeRotateWindow();

		if (!isPuzzlling) {
			return;
		}

		if (index == 0) {
			return;
		}
		_selectPuzzle(index);

		// The held slot is blanked until the next presentPuzzle.
		UISprite draghold = m_ui.GetWidget<UISprite>(mCurPrePuzzle + mSelectPieceIndex);
		draghold.spriteName = string.Empty;
	}

	public void onPuzzleDragEnd(int index)
	{
		if (!isPuzzlling) {
			return;
		}
		// Index 0 redraws to restore the blanked sprite and leaves the dragged slot selected; a
		// real slot is handled by _selectPuzzle, which swaps or deselects.
		if (index == 0) {
			presentPuzzle();
			return;
		}
		_selectPuzzle(index);
	}

	/// <summary>
	/// Goes back to the list without clearing the current board or its arrangement.
	/// </summary>
	protected void onBtnMore()
	{
		isListShowing = true;
		refreshWindowType();
	}
}
