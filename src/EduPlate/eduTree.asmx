<%@ WebService Language="C#" Class="EduPlate.EduPlate.eduTree" %>
