/*
 * Shows the balance of one unlock currency, read from UnlocksManager in Start. SetBalance replaces
 * the shown value. IncrementBalance adds to it, punches the text and plays the earn sound. The
 * count is kept locally and is not written back anywhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockCurrencyCounter : MonoBehaviour
{
    [SerializeField]
    private UnlockableCurrency m_currency;
    [SerializeField]
    private AudioClip m_earnSound;
    [SerializeField]
    private Text m_balanceText;

    private int m_balance;

    private void Start()
    {
        SetBalance(UnlocksManager.Instance.GetCurrencyBalance(m_currency));
    }

    public void SetBalance(int balance)
    {
        m_balance = balance;
        m_balanceText.text = m_balance.ToString();
    }

    public void IncrementBalance(int amount)
    {
        m_balance += amount;
        m_balanceText.text = m_balance.ToString();

        // The punch is driven by LeanTween on the text's local Y and runs each time the balance is
        // incremented.
        m_balanceText.transform.LeanMoveLocalY(-3, 0.4f).setEasePunch();
        AudioSystem.PlayOneShot(m_earnSound, 1, 0, 1);
    }
}
