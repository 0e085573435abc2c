<%@ Application Inherits="TelvaLor.MvcApplication" Language="C#" %>
