using System;
using System.Collections.Generic;
using System.Linq;

namespace MyLife
{
    /// <summary>
    /// One loan of a bank account; public settable so that a saved Person keeps it.
    /// </summary>
    public class BankLoan
    {
        public string Name { get; set; }
        public int Remaining { get; set; }
        public int Installment { get; set; }
    }

    public class BankAccount
    {
        /// <summary>Every loan is repaid in this many yearly installments.</summary>
        private const int LoanYears = 20;

        public List<BankLoan> Loans { get; set; } = new List<BankLoan>();

        /// <summary>
        /// Approved when the yearly income (the sum of UserInfo.Incomes) times LoanYears covers the amount.
        /// </summary>
        public void Loan(string name, int amount, Person person, Action<bool, object> callback, object userData)
        {
            long income = Singleton<UserInfo>.Instance.Incomes.Values.Sum(v => (long)v);
            bool result = income * LoanYears >= amount;
            string money = Utility.Text.FormatNumber("¥{0}", amount);
            string yearly = Utility.Text.FormatNumber("¥{0}", income);
            if (result)
            {
                BankLoan loan = AddLoan(name, amount);
                MonoSingleton<Dialog>.Instance().ShowLoanResultDialog(Localization.L.GetString("贷款成功"),
                    Utility.Text.Format(Localization.L.GetString("银行批准了{0}的贷款，共{1}"), name, money),
                    Utility.Text.Format(Localization.L.GetString("你的年收入为{0}，之后{1}年每年还款{2}"), yearly,
                        LoanYears, Utility.Text.FormatNumber("¥{0}", loan.Installment)));
            }
            else
            {
                MonoSingleton<Dialog>.Instance().ShowLoanResultDialog(Localization.L.GetString("贷款失败"),
                    Utility.Text.Format(Localization.L.GetString("银行拒绝了{0}的贷款申请"), name),
                    Utility.Text.Format(Localization.L.GetString("你的年收入为{0}，{1}年内还不清{2}"), yearly,
                        LoanYears, money));
            }

            callback?.Invoke(result, userData);
        }

        public void UnconditionalLoan(string name, int amount, Person person)
        {
            AddLoan(name, amount);
        }

        /// <summary>
        /// Takes this year's installment of every loan from the player's money and drops the loans paid off.
        /// </summary>
        public void PayInstallments()
        {
            foreach (BankLoan loan in Loans.ToList())
            {
                int pay = Math.Min(loan.Installment, loan.Remaining);
                Singleton<UserInfo>.Instance.UpdateMoney(-pay);
                loan.Remaining -= pay;
                if (loan.Remaining <= 0)
                {
                    Loans.Remove(loan);
                    MonoSingleton<HistoryRecord>.Instance()
                        .Append(Utility.Text.Format(Localization.L.GetString("我还清了{0}"), loan.Name));
                }
            }
        }

        private BankLoan AddLoan(string name, int amount)
        {
            var loan = new BankLoan
            {
                Name = name,
                Remaining = amount,
                Installment = Math.Max(1, (amount + LoanYears - 1) / LoanYears)
            };
            Loans.Add(loan);
            return loan;
        }
    }
}
