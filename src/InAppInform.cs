/*
 * Serializable purchase record holding the purchase id, product id and date text; PlayerData keeps
 * a list of these.
 */
using UnityEngine;

[System.Serializable]
public class InAppInform{
	public string purchase_id;
	public string product_id;
	public string purchase_date;

	public InAppInform(string m_purchase_id, string m_product_id, string m_now_date){
		purchase_id = m_purchase_id;
		product_id = m_product_id;
		purchase_date = m_now_date;
	}
}
