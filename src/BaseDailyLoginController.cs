/*
 * Carries a daily login response as scene data and shows it as a list of 30 day cells for the
 * current month. The month and year come from the response's today string, and each cell is marked
 * as checked if that day was rewarded, or faded if it has already passed without a reward.
 */
using SS.Scene;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyLoginData : Data
{
    public GameSparksWrapper.DailyLoginResponse dailyLogin;

    public DailyLoginData(GameSparksWrapper.DailyLoginResponse dailyLogin, CallbackDelegate onShown = null, CallbackDelegate onHidden = null) : base(onShown, onHidden)
    {
        this.dailyLogin = dailyLogin;
    }
}

public class BaseDailyLoginController : BaseListController {

    protected DailyLoginData m_Data;
    private int todayDate;
    private string todayMonth, todayYear;

    public override string SceneName()
    {
        return "DailyLogin";
    }

    public override void OnActive(Data data)
    {
        base.OnActive(data);
        m_Data = (DailyLoginData) data;

        // Reads the day from the first two characters of the today string, the month from the next
        // two and the year from the next four.
        todayDate = int.Parse(m_Data.dailyLogin.today.Substring(0, 2));
        todayMonth = m_Data.dailyLogin.today.Substring(2, 2);
        todayYear = m_Data.dailyLogin.today.Substring(4, 4);

        // Always builds 30 cells, so dailylogin_meta needs at least 30 entries.
        CreateItems(30);
    }

    public override void OnShown()
    {
        if (m_Data.dailyLogin.new_day)
        {
        }
    }

    protected override void SetItem(GameObject go, int index)
    {
        // Rebuilds a key in the same layout as today, so index 4 gives "05" followed by the month
        // and year.
        string date = string.Format("{0:D2}{1}{2}", index + 1, todayMonth, todayYear);
        // A day counts as checked only if its key exists with a positive value, and only the first
        // rewarded_dates entry is consulted.
        bool check = m_Data.dailyLogin.rewarded_dates[0].date.ContainsKey(date) && m_Data.dailyLogin.rewarded_dates[0].date[date] > 0;
        // Only earlier days that have no reward are disabled, so today and later days stay
        // enabled.
        bool disable = (index+1 < todayDate && !check);

        go.GetComponent<BaseDailyLoginItem>().Set(m_Data.dailyLogin.dailylogin_meta[index].reward, m_Data.dailyLogin.dailylogin_meta[index].quantity, index + 1, check, disable);
    }
}
