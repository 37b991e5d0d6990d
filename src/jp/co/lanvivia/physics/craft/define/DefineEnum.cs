namespace jp.co.lanvivia.physics.craft.define
{
	/// <summary>
	/// 履歴を進めるか戻すか
	/// </summary>
	public enum HISTORY_ACTION
	{
		PREV,
		NEXT,
	}

	/// <summary>
	/// シーンをまたいで開くメニューページ（MainMenuHeader.PAGE_INDEXと同じ並び）
	/// </summary>
	public enum MENU_PAGE
	{
		CRAFT,
		RANKING,
		HELP,
		OPTION,
		INFO,
	}

	/// <summary>
	/// 履歴に残す操作の種類
	/// </summary>
	public enum ACTION_TYPE
	{
		NONE,
		ADD,
		DELETE,
		UPDATE,
		ALL_DELETE,
		GROUP,
		SETTING,
	}

	/// <summary>
	/// Clear conditions, in the order of the settings dropdown: the two "leave" entries are the
	/// ones removed when the target is the drawn object.
	/// </summary>
	public enum CONDITION
	{
		MY_IN_WHITEAREA,			// 白いエリアに入った
		MY_IN_WHITEAREA_CONTINUE,	// 白いエリアに入り続ける
		LEAVE,						// 離れた
		LEAVE_CONTINUE,				// 離れ続ける
	}

	/// <summary>
	/// クリア対象（1 はドローした物体で、入る条件だけが選べる）
	/// </summary>
	public enum TARGET_TYPE
	{
		CLEAR_TARGET,
		DRAW_OBJECT,
	}

	/// <summary>
	/// 指定数との比較
	/// </summary>
	public enum COMPARE_SIGN
	{
		OR_MORE,
		OR_LESS,
	}
}
