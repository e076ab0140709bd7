/*
 * FluentValidation rules for an account: the site must be given, and the key must be given and
 * decode as Base32.
 */
using FluentValidation;
using Pelrevik.Authenticator.BL.ValueObjects;

namespace Pelrevik.Authenticator.BL.Validators
{
    public class TOTPItemValidator : AbstractValidator<TOTPItem>
    {
        public TOTPItemValidator()
        {
            RuleFor(item => item.Title).NotEmpty().WithMessage("Site is required.");
            // The Stop cascade keeps an empty or null key from reaching Base32.IsValid.
            RuleFor(item => item.Secret).Cascade(CascadeMode.Stop)
                .NotEmpty().WithMessage("Key is required.")
                .Must(Base32.IsValid).WithMessage("Key is not a valid Base32 key.");
        }
    }
}
