/*
 * Strips every '&' and '_' from the current UIInput's value and writes the filtered text back into
 * the input; the static helper does the filtering for any string.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Input 入力値のチェックを行う
/// 拡張でプレイヤーの名前入力時に特殊文字的なものを想定する
/// </summary>
[RequireComponent(typeof(UIInput))]
public class UIInputCheckIllegal : MonoBehaviour
{
	/// <summary>
	/// 不正な文字列リスト
	/// </summary>
	private static readonly List<char> IllegalList = new List<char> {'&','_'};

	/// <summary>
	/// 不正文字列チェック
	/// </summary>
	public void CheckIllegal()
	{
		string text = UIInput.current.value;
		
		// 不正文字列チェック(文字列自体は変更)
		CheckIllegalReflect(ref text);
		
		// ゲームに反映
		UIInput.current.value = text;
	}
	
	/// <summary>
	/// 不正文字列チェック 反映
	/// </summary>
	public static string CheckIllegalReflect(ref string text)
	{
		// Null or empty input returns string.Empty early, leaving the ref argument unchanged.
		if(string.IsNullOrEmpty(text) == true) return string.Empty;
		
		string newText	= string.Empty;
		bool isCheck	= false;
		
		for(int i=0,iMax=text.Length; i<iMax; i++)
		{
			isCheck = false;
			for(int j=0,jMax=IllegalList.Count; j<jMax; j++)
			{
				// 不正文字リストに含まれる場合
				if(text[i] == IllegalList[j])
				{
					isCheck = true;
					break;
				}
			}
			// Keeps a character only when no list entry matches it, so "a&b_c" becomes "abc"; both
			// the ref argument and the return value receive the result.
			if(isCheck == false) newText += text[i];
		}
		
		// 文字列更新
		text = newText;
		
		return text;
	}
}
