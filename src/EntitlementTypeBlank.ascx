<%@ Control Language="C#" Inherits="Welririx.Billing.EntitlementTypeBlank" %>
<p>Select an entitlement type.</p>
