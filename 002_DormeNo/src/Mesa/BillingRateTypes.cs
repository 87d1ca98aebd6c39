/*
 * Billing rate sources numbered 1 to 5, with NONE as zero and INVALID as -1.
 */
using Models;

namespace Mesa
{
  public enum BillingRateTypes
  {
    INVALID = -1, NONE = 0, CASE = 1, USER = 2, FIRM = 3, CLIENT = 4,BILLINGCODE=5
  }

}
