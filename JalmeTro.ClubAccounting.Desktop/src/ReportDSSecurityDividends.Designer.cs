internal class ReportDSSecurityDividends
{
    public ReportDSSecurityDividends() 
    {

    }
}
