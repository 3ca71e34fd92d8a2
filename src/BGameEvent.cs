/*
 * An arena event as the server lists it: its time span and the server's time now, entry cost, texts
 * in the asked language, banner, prizes (prizetype/prizequantity/prizerangemin/prizerangemax + n for
 * each prize, ranks n counted from 1), the heroes and backgrounds allowed (empty: all) and its place in the
 * list (priorityOrder: higher first).
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class BGameEvent {

	public int eventID;
	public DateTime timeStart;
	public DateTime timeEnd;
	public DateTime timeNow;
	public int cost;
	public string title;
	public string subtitle;
	public string bannerName;
	public BDictionary prizes;
	public List<EHERO_TYPE> allowedHeroes;
	public List<EWORLD_TYPE> allowedBackgrounds;
	public int priorityOrder;

	public BGameEvent(IDictionary data) {
		BDictionary values = new BDictionary(data);
		eventID = values.GetInt("eventID");
		timeStart = values.Get<DateTime>("timeStart");
		timeEnd = values.Get<DateTime>("timeEnd");
		timeNow = values.Get<DateTime>("timeNow");
		cost = values.GetInt("cost");
		title = values.GetString("title");
		subtitle = values.GetString("subtitle");
		bannerName = values.GetString("bannerName");
		prizes = values.GetDictionary("prizes") ?? new BDictionary();
		allowedHeroes = values.GetList<EHERO_TYPE>("allowedHeroes") ?? new List<EHERO_TYPE>();
		allowedBackgrounds = values.GetList<EWORLD_TYPE>("allowedBackgrounds") ?? new List<EWORLD_TYPE>();
		priorityOrder = values.GetInt("priorityOrder");
	}
}
