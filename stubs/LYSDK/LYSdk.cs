// Stand-in for the LY channel's SDK (billing and sign-in). It answers the named receiver object
// through SendMessage, as the SDK's native side does. A payment answers unpaid: only a test's own
// call to AnswerPaidForTest makes the next one answer paid.
using UnityEngine;

namespace LYSDK
{
    public static class LYSdk
    {
        static bool paidForTest;

        public static void Init(string receiver) { Answer(receiver, "LYOnInitResult", "CODE_INIT_SUCCESS"); }

        public static void Exit(string receiver) { Answer(receiver, "LYOnExit", "CODE_EXIT_SUCCESS"); }

        public static void Pay(string receiver)
        {
            string code = paidForTest ? "CODE_PAY_SUCCESS" : "CODE_PAY_FAIL";
            paidForTest = false;
            Answer(receiver, "LYOnPayResult", code);
        }

        public static void AnswerPaidForTest() { paidForTest = true; }

        static void Answer(string receiver, string method, string code)
        {
            GameObject go = GameObject.Find(receiver);
            if (go != null) go.SendMessage(method, code);
        }
    }
}
