<%@ Application Codebehind="Global.asax.cs" Inherits="GestionCFE.MvcApplication" Language="C#" %>
