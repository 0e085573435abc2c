<%@ Application Codebehind="Global.asax.cs" Inherits="TelvaLor.MvcApplication" Language="C#" %>
