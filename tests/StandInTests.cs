using System;
using System.Windows.Forms;
using FreeSMS.Forms;
using FreeSMS.Operators;
using FreeSMS.Stubs;
using Xunit;

namespace FreeSMS.Tests
{
    /// <summary>
    /// The operators' own code, through the proxy set as the program does, against the stand-in.
    /// </summary>
    public class StandInTests
    {
        private static readonly int s_port = TestProxy.FreePort();
        private static readonly StandIn s_standIn = StartStandIn();

        private static StandIn StartStandIn()
        {
            StandIn standIn = new StandIn(s_port);
            standIn.Start();
            return standIn;
        }
        public StandInTests()
        {
            // Reapplied before each test because other test classes aim the proxy at a closed
            // port.
            TestProxy.PointAt(s_port);
        }
        [Theory]
        [InlineData(typeof(Beeline068Operator), "Beeline: 0681234567: ")]
        [InlineData(typeof(UMC095Operator), "MTC: 380951234567: ")]
        [InlineData(typeof(Utel091Operator), "Utel: 0911234567: ")]
        public void RightCodeSendsAndWrongCodeIsRefused(Type type, string accepted)
        {
            BaseOperator _operator = Core.Operators.Find(o => o.GetType() == type);
            Assert.NotNull(_operator.GetCodeBitmap());

            // The message holds +, & and %, which are special in form-encoded requests, so the
            // Accepted check shows they arrive unchanged.
            Assert.Equal(BaseOperator.MESSAGE_CODE_ERROR, _operator.SendSMS(_operator.Code + "1234567", "Привіт, 1+1=2 & 5%", "0", SMSEncoding.Cyrillic));
            Assert.Equal(BaseOperator.MESSAGE_GOOD_SENDED, _operator.SendSMS(_operator.Code + "1234567", "Привіт, 1+1=2 & 5%", s_standIn.LastCode, SMSEncoding.Cyrillic));
            Assert.Contains(accepted + "Привіт, 1+1=2 & 5%", s_standIn.Accepted);
        }
        [Fact]
        public void MessagesPastTheLimitAreRefused()
        {
            BaseOperator _operator = Core.Operators.Find(o => o is Kyivstar098Operator);
            _operator.GetCodeBitmap();
            // One code is reused for every send up to the limit, and only the send after that is
            // refused.
            for (int i = 0; i < StandIn.MESSAGE_LIMIT; i++)
                Assert.Equal(BaseOperator.MESSAGE_GOOD_SENDED, _operator.SendSMS("+380987654321", "Hello", s_standIn.LastCode, SMSEncoding.Latin));

            Assert.Equal(BaseOperator.MESSAGE_LIMIT_ERROR, _operator.SendSMS("+380987654321", "Hello", s_standIn.LastCode, SMSEncoding.Latin));
        }
        [Fact]
        public void PanelSendsThroughTheChosenOperator()
        {
            using (FormMain form = new FormMain())
            {
                form.Show();
                form.Controls.Find("textBoxTelephone", true)[0].Text = "7777777";
                form.Controls.Find("textBoxMessage", true)[0].Text = "Hello";
                form.Controls.Find("textBoxCode", true)[0].Text = s_standIn.LastCode;
                ((Button)form.Controls.Find("buttonSend", true)[0]).PerformClick();

                Assert.Equal(BaseOperator.MESSAGE_GOOD_SENDED, form.Controls.Find("labelResult", true)[0].Text);
                // The default operator's 068 prefix is joined to the seven typed digits.
                Assert.Contains("Beeline: 0687777777: Hello", s_standIn.Accepted);
            }
        }
    }
}
