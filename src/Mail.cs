/*
 * Keeps the mail record passed to Init and, when OnMail runs, plays effect 19 and opens that
 * record in MailPanel.
 */
using UnityEngine;

public class Mail : MonoBehaviour
{
	private MailData m_md;

	void Start ()
	{
	}
	
	public void Init(MailData md)
	{
		this.m_md = md;
        if (this.m_md.m_IsRead)
        {

        }

		this.gameObject.SetActive(true);
	}

	void OnMail(GameObject go)
	{
		AudioHelper.GetInst().PlayEffect(19);
		MailPanel.GetInst().ShowMailInfo(m_md);
	}

}
