namespace MyLife
{
    public class Prison : MonoSingleton<Prison>
    {
        /// <summary>
        /// Jails the player: the job or military post and its income are lost. A sentence served again after an
        /// escape (UserInfo.isEscape still set) is not added to AllPrisonYears twice.
        /// </summary>
        public void EnterPrison(int years, string reason)
        {
            UserInfo info = Singleton<UserInfo>.Instance;
            Person me = info.Me;
            if (me.Job != null)
            {
                info.RemoveIncome(Utility.Text.Format("{0}{1}", me.Company,
                    Singleton<Database>.Instance.GetDatabase<CompanyDatabase>()?.GetJob(me.Job).Name));
            }

            if (me.MilitaryRank != null)
            {
                Military military = Singleton<Database>.Instance.GetDatabase<MilitaryDatabase>()?.GetMilitary(me.Military);
                info.RemoveIncome(Utility.Text.Format("{0}{1}", military?.Name, military?.GetMilitaryRank(me.MilitaryRank).Name));
            }

            me.Job = null;
            me.Company = null;
            me.Military = null;
            me.MilitaryRank = null;
            me.JobTime = 0;
            if (!info.isEscape)
            {
                info.AllPrisonYears += years;
            }

            info.PrisinYears = years;
            MonoSingleton<Status>.Instance().SwitchLifeStatues(LifeStatus.Prison);
            MonoSingleton<HistoryRecord>.Instance()
                .Append(Utility.Text.Format(Localization.L.GetString("我因{0}被判入狱{1}年"), reason, years));
            MonoSingleton<Dialog>.Instance().ShowResultDialog(Localization.L.GetString("入狱"),
                Utility.Text.Format(Localization.L.GetString("你因{0}被判入狱{1}年"), reason, years), Display.AddLast);
        }

        /// <summary>
        /// Frees the player; the rest of the sentence stays in PrisinYears for a recapture (Influence.EnterPirson).
        /// </summary>
        public void EascapeSuccess()
        {
            Singleton<UserInfo>.Instance.isEscape = true;
            MonoSingleton<Status>.Instance().SwitchLifeStatues(LifeStatus.Unemployed);
            MonoSingleton<HistoryRecord>.Instance().Append(Localization.L.GetString("我成功越狱了"));
        }

        /// <summary>Ends the sentence (the year calls it when PrisinYears reaches 0).</summary>
        public void Release()
        {
            UserInfo info = Singleton<UserInfo>.Instance;
            info.PrisinYears = 0;
            info.isEscape = false;
            if (info.Me.LifeStatus == LifeStatus.Prison)
            {
                MonoSingleton<Status>.Instance().SwitchLifeStatues(LifeStatus.Unemployed);
                MonoSingleton<HistoryRecord>.Instance().Append(Localization.L.GetString("我刑满释放了"));
            }
        }
    }
}
