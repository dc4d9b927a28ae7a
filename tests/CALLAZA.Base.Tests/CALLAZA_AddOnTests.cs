using CALLAZA.Base;
using CALLAZA.Example;
using Xunit;

namespace CALLAZA.Base.Tests
{
    public class CALLAZA_AddOnTests
    {
        [Fact]
        public void CALLAZA_AddOn_StartsOnTheClientAndReadsLanguageMessagesAndFormats()
        {
            // The host has to exist before the add-on is constructed, because the constructor
            // attaches to it, as the Assert.Same check shows.
            SAPbouiCOM.Application callaza_l_sboApplication = CALLAZA_ExampleProgram.CALLAZA_m_SetUpHost(SAPbouiCOM.BoLanguages.ln_Slovak_Sk);
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = new CALLAZA_ExampleAddOn("A");

            Assert.Same(callaza_l_sboApplication, callaza_l_clsAddOn.CALLAZA_p_SboApplication);
            Assert.True(callaza_l_clsAddOn.CALLAZA_p_SboCompany.Connected);
            Assert.Equal("SBO_EXAMPLE", callaza_l_clsAddOn.CALLAZA_p_SboCompany.CompanyDB);
            Assert.Equal("SK", CALLAZA_Lang.CALLAZA_p_MessagesLng);
            // The form message comes back as its raw template, with the %par1% placeholder left
            // unfilled.
            Assert.Equal("Položka %par1% bola stlačená.", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm("CALLAZA_EXAMPLE", "MSG01"));
            Assert.Equal("Nedá sa vytvoriť neznámy formulár", CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_AddOn", "CALLAZA_m_CreateForm_01"));
            Assert.Equal("Example Company s.r.o.", callaza_l_clsAddOn.CALLAZA_p_CompanyName);
            Assert.Equal("12345678", callaza_l_clsAddOn.CALLAZA_p_CompanyICO);
            Assert.Equal("dd.MM.yyyy", callaza_l_clsAddOn.CALLAZA_p_DateFormat);
            Assert.Equal(".", callaza_l_clsAddOn.CALLAZA_p_DateSeparator);
            Assert.Equal(" ", callaza_l_clsAddOn.CALLAZA_p_ThousandSeparator);
            Assert.Equal(",", callaza_l_clsAddOn.CALLAZA_p_DecimalSeparator);
            // Without a stored licence record the numbers come from the client's About form, which is closed again
            Assert.Equal("0020000001", callaza_l_clsAddOn.CALLAZA_p_SBOInstallationNumber);
            // Exactly one form stays open after the About form used for the installation number is
            // closed.
            Assert.Equal(1, callaza_l_sboApplication.Forms.Count);
            Assert.True(callaza_l_clsAddOn.CALLAZA_p_RegisteredItemEvent && callaza_l_clsAddOn.CALLAZA_p_RegisteredMenuEvent);
            // Ends the company session that the add-on's constructor opened.
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
        }
    }
}
