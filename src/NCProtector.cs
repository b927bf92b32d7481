/*
 * Quits the application on Start once the local date and time is later than midnight of the
 * configured year, month and day.
 */
using UnityEngine;
using System;

/// <summary>
/// 设置某一时间为有效时间
/// </summary>
public class NCProtector : MonoBehaviour
{
	public int year;
	public int month;
	public int day;

	void Start()
	{
		DateTime nowDate = DateTime.Now;
		DateTime canUseTime = new DateTime(year, month, day);

		if (nowDate > canUseTime)
		{
			Application.Quit();
		}
	}
}
