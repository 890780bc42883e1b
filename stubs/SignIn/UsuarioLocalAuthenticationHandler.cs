// Stand-in for the sign-in that the [Authorize] pages were written for, which can't be had here
// (no login page, no user store). Compiled into the web host (Horizon.Blazor.csproj): it signs every
// request in as the one local user, in the role "Administrador" that every [Authorize] in 004 names.
using System.Security.Claims;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;

namespace Horizon.Blazor.Extensions;

public sealed class UsuarioLocalAuthenticationHandler(
    IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder)
    : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
    public const string Esquema = "UsuarioLocal";

    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        var identidade = new ClaimsIdentity(
            [new Claim(ClaimTypes.Name, "Usuário local"), new Claim(ClaimTypes.Role, "Administrador")], Esquema);
        return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identidade), Esquema)));
    }
}
