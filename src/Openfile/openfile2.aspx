<%@ Page Language="C#" AutoEventWireup="true" Inherits="BasePlate.OpenFile2" %>
