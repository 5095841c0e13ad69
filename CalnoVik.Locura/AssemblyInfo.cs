using System.Reflection;
using System.Runtime.CompilerServices;

//
// Локура Персональный Медиа Сервер | Locura Media Server
// Расширение WEB-интерфейса ОС WINDOWS обеспечивающее взаимодействие с различными устройствами через браузер
//

[assembly:AssemblyVersion("1.0.2539.40547")]
[assembly:AssemblyTitle("LocuraPersonalMediaServer")]
[assembly:AssemblyCompany("Example Software ltd")]
[assembly:AssemblyProduct("Locura")]
[assembly:AssemblyCopyright("Copyright &#x00A9; Example Software ltd")]
[assembly:AssemblyDefaultAlias("LocuraPersonalMediaServer")]
[assembly:AssemblyInformationalVersion("1.0.2539.40547")]
